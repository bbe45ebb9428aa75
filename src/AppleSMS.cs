/*
 * Declares an empty singleton component deriving from SingletonScript, with no members.
 */
using UnityEngine;

public class AppleSMS : SingletonScript<AppleSMS>
{

}
