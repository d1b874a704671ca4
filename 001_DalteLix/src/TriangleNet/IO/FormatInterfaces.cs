/*
 * File format contracts: each reports from a file name whether it is supported, and mesh or
 * polygon formats then read and write that type to a path or a stream.
 */
using System.IO;
using TriangleNet.Geometry;
using TriangleNet.Meshing;

namespace TriangleNet.IO
{
    public interface IFileFormat
    {
        bool IsSupported(string file);
    }

    public interface IMeshFormat : IFileFormat
    {
        IMesh Import(string filename);

        void Write(IMesh mesh, string filename);

        void Write(IMesh mesh, Stream stream);
    }

    public interface IPolygonFormat : IFileFormat
    {
        IPolygon Read(string filename);

        void Write(IPolygon polygon, string filename);

        void Write(IPolygon polygon, Stream stream);
    }
}
