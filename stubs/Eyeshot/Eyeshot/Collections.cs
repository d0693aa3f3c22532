// Stand-in for devDept Eyeshot: layers, blocks, text styles and their keyed collections, and EntityList.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Graphics;

namespace devDept.Eyeshot
{
    public class Layer
    {
        public Layer(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public Color Color { get; set; } = Color.Black;
        public float LineWeight { get; set; } = 1f;
    }

    public class Block
    {
        public Block(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public EntityList Entities { get; } = new EntityList();
    }

    public class TextStyle
    {
        /// <summary>
        /// The font family, style and width factor are dropped here, while Eyeshot's TextStyle
        /// keeps them.
        /// </summary>
        public TextStyle(string name, string fontFamilyName, FontStyle fontStyle, float widthFactor)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>Collection of named items, keyed by name (case-insensitive).</summary>
    public class NamedKeyedCollection<T> : KeyedCollection<string, T>
    {
        private readonly Func<T, string> keyOf;

        protected NamedKeyedCollection(Func<T, string> keyOf) : base(StringComparer.OrdinalIgnoreCase)
        {
            this.keyOf = keyOf;
        }

        protected override string GetKeyForItem(T item) => keyOf(item);

        public void AddOrReplace(T item)
        {
            Remove(keyOf(item));
            Add(item);
        }

        public bool TryGetValue(string key, out T value)
        {
            if (Contains(key))
            {
                value = this[key];
                return true;
            }
            value = default;
            return false;
        }

        /// <summary>Removes every item; with <paramref name="dispose"/> the disposable items are disposed first.</summary>
        public void Clear(bool dispose)
        {
            if (dispose)
            {
                foreach (var item in this)
                {
                    (item as IDisposable)?.Dispose();
                }
            }

            Clear();
        }
    }

    public class LayerKeyedCollection : NamedKeyedCollection<Layer>
    {
        public LayerKeyedCollection() : base(l => l.Name) { }

        public void Add(string name) => Add(new Layer(name));
    }

    public class BlockKeyedCollection : NamedKeyedCollection<Block>
    {
        public BlockKeyedCollection() : base(b => b.Name) { }
    }

    public class MaterialKeyedCollection : NamedKeyedCollection<Material>
    {
        public MaterialKeyedCollection() : base(m => m.Name) { }
    }

    public class TextStyleKeyedCollection : NamedKeyedCollection<TextStyle>
    {
        public TextStyleKeyedCollection() : base(t => t.Name) { }
    }

    /// <summary>The entities of a workspace or block.</summary>
    public class EntityList : List<Entity>
    {
        public void Add(Entity entity, string layerName)
        {
            entity.LayerName = layerName;
            Add(entity);
        }

        public void AddRange(IEnumerable<Entity> entities, string layerName)
        {
            foreach (var e in entities) Add(e, layerName);
        }

        public void RemoveItems(IEnumerable<Entity> entities)
        {
            var set = new HashSet<Entity>(entities);
            RemoveAll(set.Contains);
        }

        /// <summary>Regenerates every entity that is marked for it.</summary>
        public void Regen()
        {
            foreach (var e in this.ToList())
            {
                if (e.RegenMode != regenType.None) e.Regen(new RegenParams());
            }
        }

        public void UpdateBoundingBox()
        {
            foreach (var e in this) e.UpdateBox();
        }
    }
}
