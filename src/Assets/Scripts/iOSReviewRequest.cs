/// <summary>
/// Exposes a parameterless static Request method with no return value.
/// </summary>
public class iOSReviewRequest
{
    public iOSReviewRequest()
    {
    }

    public static void Request()
    {
    }
}
