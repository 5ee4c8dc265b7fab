// Stand-in for XF.Material's Android Material.Init (namespace XF.Material.Droid): there are no
// Android renderers to set up, as nothing is drawn.
namespace XF.Material.Droid
{
    public static class Material
    {
        public static void Init(Android.Content.Context context, Android.OS.Bundle bundle) { }
    }
}
