/*
 * Counts Update calls and, each time summed deltaTime reaches one second, turns the count into the
 * "Nfps" text ToString returns.
 */
using UnityEngine;

public class UT_FPS
{
    float t = 0.0f;
    int c = 0;
    string s = string.Empty;

    public UT_FPS()
    {

    }

    public void Update( float deltaTime )
    {
        c++;
        if ((t += deltaTime) >= 1)
        {
            s = c + "fps";
            t = 0.0f;
            c = 0;
        }
    }

    public override string ToString()
    {
        return s;
    }
}
