// Stand-in for the Unity editor's namespace, which src/I2/Loc/Translation_Base.cs names in a using
// and does not use.
namespace UnityEditor { }
