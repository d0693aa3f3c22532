/*
 * Holds one mesh segment lying along a linear object: its start and end joints, the linear object
 * and the mesh element it belongs to.
 */
using System;
using MeldaZa.CoreAssets.Infrastructure.Data;
using ILinearObject = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.ILinearObject;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
    /// <summary>
    /// Represents an element of the mesh that runs along a linear object.
    /// </summary>
    public sealed class LinearMeshElement
    {
        public LinearMeshElement(int id, MeshJoint startJoint, MeshJoint endJoint, ILinearObject linearObject,
            MeshElement element)
        {
            Id = id;
            // Only the constructor rejects null; the settable properties below take any value
            // later.
            StartJoint = startJoint ?? throw new ArgumentNullException(nameof(startJoint));
            EndJoint = endJoint ?? throw new ArgumentNullException(nameof(endJoint));
            LinearObject = linearObject ?? throw new ArgumentNullException(nameof(linearObject));
            Element = element ?? throw new ArgumentNullException(nameof(element));
        }

        /// <summary>
        /// Read from the joint on every access, so moving StartJoint's location moves this point
        /// too.
        /// </summary>
        public Point StartPoint => StartJoint.Location;

        public ILinearObject LinearObject { get; set; }

        public Point EndPoint => EndJoint.Location;
        public MeshJoint StartJoint { get; set; }
        public MeshJoint EndJoint { get; set; }
        public MeshElement Element { get; set; }
        public int Id { get; set; }

        public LinearMeshElement Clone()
        {
            // The copy is a new wrapper that shares the same joint, linear object and element
            // instances as this one.
            return new LinearMeshElement(Id, StartJoint, EndJoint, LinearObject, Element);
        }
    }
}
