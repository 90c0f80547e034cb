public enum eEndPointsMode
{
	AUTO, AUTOCLOSED, EXPLICIT
}

public enum eWrapMode
{
	ONCE, LOOP
}

public enum eOrientationMode
{
    /// <summary>
    /// Used to orient an object to another node
    /// </summary>
	NODE, 
    /// <summary>
    /// Used to orient an object to be tangent to the spline
    /// </summary>
	TANGENT 
}
