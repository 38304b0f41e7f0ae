// Stand-in for the fake-touch helper type: InputHelper.cs declares a (never used) field of this type
// and calls nothing on it, so the class is empty.
public class TouchCreator
{
}
