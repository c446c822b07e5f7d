// Stand-in for OpenNETCF.Runtime.InteropServices.ComTypes.IStream, the COM stream interface that
// the CE imaging factory reads pictures from (StreamOnFile implements it).
namespace OpenNETCF.Runtime.InteropServices.ComTypes
{
    public interface IStream
    {
        /// <summary>Reads up to cb bytes into pv; pcbRead gets the count read, 0 at the end.</summary>
        void Read(byte[] pv, int cb, out int pcbRead);
    }
}
