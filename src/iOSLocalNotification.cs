/// <summary>
/// Declares an empty class; nothing in it schedules or cancels notifications.
/// </summary>
public class iOSLocalNotification
{
}
