// The participant who answered.
public class User
{
}
