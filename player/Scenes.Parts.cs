public static partial class Scenes
{
}
