/*
 * Looks up the hidden motion-vector shader on first use, caches it in a static field and creates a
 * new material from it on each call.
 */
using UnityEngine;

public class MotionVectorMaterialFactory
{
    private static Shader m_motionVectorShader;
    
    public static Shader MotionVectorShader {
        get
        {
            if( !m_motionVectorShader )
            {
                m_motionVectorShader = Shader.Find( "Hidden/Motion Vectors" );
            }
            return m_motionVectorShader;
        }
    }
    
    public static Material NewMaterial()
    {
        return new Material( MotionVectorShader );
    }
}
