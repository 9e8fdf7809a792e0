
/// <summary>
/// Generic response shapes holding a status string with one result or an array.
/// </summary>
public class WebApiResult<T>
{
	public string	status;
	public T		results;
}

public class WebApiResultArray<T>
{
	public string	status;
	public T[]		results;
}
