// Stand-in for Mapsui 2.x (assembly Mapsui, with the namespace Mapsui.Rendering.Skia of its Skia
// renderer): the map and its layers, points and the spherical mercator projection, memory
// layers and providers, callout styles, the bitmap registry, written from the app's callers.
// Nothing is drawn and no tile is fetched: layers, features and bitmaps are held.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mapsui.Layers;
using Mapsui.Styles;

namespace Mapsui
{
    public class Map
    {
        public LayerCollection Layers { get; } = new LayerCollection();
    }

    public class LayerCollection : IEnumerable<ILayer>
    {
        readonly List<ILayer> layers = new List<ILayer>();

        public int Count
        {
            get { lock (layers) return layers.Count; }
        }

        public ILayer this[int index]
        {
            get { lock (layers) return layers[index]; }
        }

        public void Add(ILayer layer)
        {
            lock (layers) layers.Add(layer ?? throw new ArgumentNullException(nameof(layer)));
        }

        public void Clear()
        {
            lock (layers) layers.Clear();
        }

        public IEnumerator<ILayer> GetEnumerator()
        {
            lock (layers) return layers.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Mapsui.Geometries
{
    /// <summary>A point in map coordinates (spherical mercator metres).</summary>
    public class Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }

        public override string ToString() => $"{X}, {Y}";
    }
}

namespace Mapsui.Projection
{
    using Mapsui.Geometries;

    public static class SphericalMercator
    {
        const double Radius = 6378137;

        /// <summary>Longitude and latitude (degrees) to spherical mercator metres.</summary>
        public static Point FromLonLat(double lon, double lat)
        {
            var x = Radius * lon * Math.PI / 180;
            var y = Radius * Math.Log(Math.Tan(Math.PI / 4 + lat * Math.PI / 360));
            return new Point(x, y);
        }
    }
}

namespace Mapsui.Styles
{
    public interface IStyle { }

    public class CalloutStyle : IStyle
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public bool Enabled { get; set; }
    }

    public class Color
    {
        public Color(int r, int g, int b, int a = 255)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public int R { get; }
        public int G { get; }
        public int B { get; }
        public int A { get; }

        public static Color White => new Color(255, 255, 255);
        public static Color Transparent => new Color(255, 255, 255, 0);
        public static Color OrangeRed => new Color(255, 69, 0);
    }

    /// <summary>Keeps the bitmaps a map draws, each under the id Register returns.</summary>
    public class BitmapRegistry
    {
        public static BitmapRegistry Instance { get; } = new BitmapRegistry();

        readonly Dictionary<int, object> bitmaps = new Dictionary<int, object>();
        int lastId;

        public int Register(object bitmapData)
        {
            if (bitmapData == null) throw new ArgumentNullException(nameof(bitmapData));
            lock (bitmaps)
            {
                bitmaps[++lastId] = bitmapData;
                return lastId;
            }
        }
    }
}

namespace Mapsui.Providers
{
    public interface IFeature
    {
        ICollection<IStyle> Styles { get; }
        object this[string key] { get; set; }
    }

    public interface IProvider { }

    public class MemoryProvider : IProvider
    {
        public MemoryProvider(IEnumerable<IFeature> features) =>
            Features = (features ?? throw new ArgumentNullException(nameof(features))).ToList();

        public IEnumerable<IFeature> Features { get; }
    }
}

namespace Mapsui.Layers
{
    using Mapsui.Providers;

    public interface ILayer
    {
        string Name { get; set; }
        /// <summary>The layer's data changed: a drawn map would draw it again; nothing is drawn here.</summary>
        void DataHasChanged();
    }

    public abstract class BaseLayer : ILayer
    {
        public string Name { get; set; }
        public IStyle Style { get; set; }
        public void DataHasChanged() { }
    }

    public class MemoryLayer : BaseLayer
    {
        public IProvider DataSource { get; set; }
        public bool IsMapInfoLayer { get; set; }
    }

    /// <summary>A layer of map tiles; no tile is fetched here.</summary>
    public class TileLayer : BaseLayer { }
}

namespace Mapsui.Utilities
{
    using Mapsui.Layers;

    public static class OpenStreetMap
    {
        public static TileLayer CreateTileLayer() => new TileLayer { Name = "OpenStreetMap" };
    }
}

namespace Mapsui.Rendering.Skia
{
    public enum ArrowAlignment { Bottom }

    public static class StreamExtensions
    {
        /// <summary>Reads the rest of the stream into an array.</summary>
        public static byte[] ToBytes(this System.IO.Stream stream)
        {
            using (var memory = new System.IO.MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}

// Stand-in: namespaces the app imports; nothing in them is called.
namespace Mapsui.Rendering.Skia.SkiaStyles { internal static class NamespaceMarker { } }
namespace Mapsui.Widgets { internal static class NamespaceMarker { } }
namespace Mapsui.Widgets.ButtonWidget { internal static class NamespaceMarker { } }
