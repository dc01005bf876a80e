// Stand-in for the Perlin class of Unity's procedural sample assets: 3D gradient noise over a
// shuffled lattice, smooth and zero at every lattice point, in about [-1, 1].
using UnityEngine;

public class Perlin {
    readonly int[] perm = new int[512];

    public Perlin() {
        for (int i = 0; i < 256; i++) perm[i] = i;
        for (int i = 255; i > 0; i--) {
            int j = Random.Range(0, i + 1);
            int t = perm[i]; perm[i] = perm[j]; perm[j] = t;
        }
        for (int i = 0; i < 256; i++) perm[256 + i] = perm[i];
    }

    public float Noise(float x, float y, float z) {
        int xi = Mathf.FloorToInt(x), yi = Mathf.FloorToInt(y), zi = Mathf.FloorToInt(z);
        float fx = x - xi, fy = y - yi, fz = z - zi;
        int X = xi & 255, Y = yi & 255, Z = zi & 255;
        float u = Fade(fx), v = Fade(fy), w = Fade(fz);
        int a = perm[X] + Y, aa = perm[a] + Z, ab = perm[a + 1] + Z;
        int b = perm[X + 1] + Y, ba = perm[b] + Z, bb = perm[b + 1] + Z;
        return Lerp(w,
            Lerp(v, Lerp(u, Grad(perm[aa], fx, fy, fz), Grad(perm[ba], fx - 1, fy, fz)),
                    Lerp(u, Grad(perm[ab], fx, fy - 1, fz), Grad(perm[bb], fx - 1, fy - 1, fz))),
            Lerp(v, Lerp(u, Grad(perm[aa + 1], fx, fy, fz - 1), Grad(perm[ba + 1], fx - 1, fy, fz - 1)),
                    Lerp(u, Grad(perm[ab + 1], fx, fy - 1, fz - 1), Grad(perm[bb + 1], fx - 1, fy - 1, fz - 1))));
    }

    static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
    static float Lerp(float t, float a, float b) { return a + t * (b - a); }

    /// <summary>Dot product of the offset with one of the 12 cube-edge gradients the hash picks.</summary>
    static float Grad(int hash, float x, float y, float z) {
        int h = hash % 12;
        float p = h < 8 ? x : y, q = h < 4 ? y : z;
        return ((h & 1) == 0 ? p : -p) + ((h & 2) == 0 ? q : -q);
    }
}
