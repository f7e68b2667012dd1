// Motion of one broken note piece; a class, so GUIBrokenNote's changes to fScale persist.
class BrokenNoteNode
{
    public float fSpeed;              // Falling speed.
    public float fDirection;          // Forward bending speed.
    public float fScale;              // Current scale, shrinking to 0.

    public BrokenNoteNode(float fSpd, float fDir, float fScl)
    {
        fSpeed      = fSpd;
        fDirection  = fDir;
        fScale      = fScl;
    }

} // End of 'BrokenNoteNode' class.
