/// <summary>
/// A collection that can be told one of its entries changed in place.
/// </summary>
public interface IChanged
{
	void Changed(object index);
}
