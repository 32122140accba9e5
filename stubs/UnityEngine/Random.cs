// Stand-in for UnityEngine's Random, over System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // min inclusive, max exclusive.
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }
}
