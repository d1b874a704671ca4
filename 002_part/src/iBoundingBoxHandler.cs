///<summary>
/// for meta elements that encapsulate formless subelements
///</summary> 
public interface iBoundingBoxHandler
{
	/// <summary>
	/// Called whenever a child box changes size.
	/// </summary>
	void onResize();
}
