/// <summary>
/// A one-dimensional interval from p1 to p2, expected with p1 &lt;= p2, whose overlap tests include
/// the endpoints; Cut splits it at a contained point, so [0,10] cut at 4 gives [0,4] and [4,10],
/// and Combine returns the span of two overlapping intervals or null.
/// </summary>
public class LineSegment
{
    public float p1;
    public float p2;

	public LineSegment(float a, float b)
	{
		p1 = a;
		p2 = b;
	}
	
	public float Midpoint()
	{
		return (p1 + p2) * 0.5f;
	}
	
	public float Length()
	{
		return p2 - p1;
	}
	
	public void Cut(float a, out LineSegment leftSeg, out LineSegment rightSeg)
	{
		if ( Intersects(a) )
		{
			leftSeg = new LineSegment(p1, a);
			rightSeg = new LineSegment(a, p2);
			return;
		}
		leftSeg = rightSeg = null;
	}
	
	public bool Intersects(LineSegment lineSegment)
	{
		return (p2 >= lineSegment.p1 && lineSegment.p2 >= p1);
	}
	
	public bool Intersects(float x)
	{
		return (x >= p1 && x <= p2);
	}
	
	public LineSegment Combine(LineSegment ls)
	{
		if ( !Intersects(ls) ) { return null; }
		
		return new LineSegment((p1 < ls.p1 ? p1 : ls.p1), (p2 > ls.p2 ? p2 : ls.p2));
	}
}
