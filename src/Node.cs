/// <summary>
/// Class Node.
/// </summary>
public class Node
{
	public string val;
	public Node next;
	public Node root;

	public string name;

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="_name">_name.</param>
	public string GetValue(string _name)
	{
		Node _head = this;
		while (_head != null)
		{
			if (_head.name == _name)
			{
				return _head.val;
			}
			_head = _head.next;
		}
		return string.Empty;
	}
}
