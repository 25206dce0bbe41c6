public class AWBridge
{
    public AWBridge()
    {
    }
}
