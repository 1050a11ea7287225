namespace CSPLibNET2
{
    /// <summary>
    /// Affine point of a curve over GF(2^m); the all-zero point (0,0) stands for the point at
    /// infinity.
    /// </summary>
    public class ECPointBB
    {
        public BinaryBuffer x = new BinaryBuffer();
        public BinaryBuffer y = new BinaryBuffer();

        public ECPointBB()
        {
        }

        public override bool Equals(object obj)
        {
            ECPointBB p = obj as ECPointBB;
            return p != null && x.equals(p.x) && y.equals(p.y);
        }
    }
}
