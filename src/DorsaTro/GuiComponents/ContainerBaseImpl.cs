/*
 * Keeps an ordered list of child nodes for a container. InsertChild stores each node, sets its
 * parent link, subscribes to its Changed event, and raises ContentsChanged and then Changed;
 * removal mirrors this. A change in any child surfaces as this container's Changed.
 * FactoryConstruct builds from attributes by loading sub-controls through LayoutManager and then
 * applying the attributes. For other construction methods it defers to StandardControlImpl.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DorsaTro.DesignEngine;
using DorsaTro.CommonGui;
using DorsaTro.DesignEngine.LayoutManager.Utils;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.Common;

namespace DorsaTro.GuiComponents
{
    using Core = DorsaTro.DesignEngine.NodeNetwork.Core;

    public abstract class ContainerBaseImpl<Derived> : StandardControlWithExports<Derived>, IDSEContainerControl
        where Derived : ContainerBaseImpl<Derived>
    {
        /// <summary>
        /// Default backing list; Dispose always clears this field, even though Container is
        /// virtual.
        /// </summary>
        IList<INode> container;        
        String designTimeDescription;

        public event EventHandler<EventArgs> ContentsChanged;

        protected ContainerBaseImpl(Core.Network owner, BucketManager manager, bool designInterfaceOnly)
            : this(owner, null, manager, designInterfaceOnly)
        {
        }

        protected ContainerBaseImpl(Core.Network owner, Binder binder, BucketManager manager, bool designInterfaceOnly)
            : base(owner, binder, manager, designInterfaceOnly)
        {
            this.container = new List<INode>();
        }

        protected virtual IList<INode> Container
        {
            get
            {
                return this.container;
            }
        }

        /// <summary>
        /// Children are disposed through Container only when disposing, but the field is cleared in
        /// both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                foreach (INode node in this.Container)
                    node.Dispose();
            }

            this.container.Clear();
        }

        /// <summary>
        /// Refuses a node for which IsChildOf(this) is true; the sub type is unused here and left
        /// to overrides.
        /// </summary>
        public virtual bool CanAcceptChild(Type sub, INode node)
        {
            return !node.IsChildOf(this);
        }

        public virtual bool PersistChildren
        {
            get
            {
                return true;
            }
        }
        public virtual bool DisplayChildrenInTree(DisplayMode mode)
        {
            return (mode == DisplayMode.Design);
        }

        public void AddChild(INode control)
        {
            Add(control);
        }

        /// <summary>
        /// Add additional controls to the ContainerImpl
        /// </summary>
        /// <param name="control"></param>
        public void Add(INode control)
        {
            // Appends by inserting at the current count, so it takes the same bookkeeping path as
            // InsertChild.
            InsertChild(control, Container.Count);
        }

        public int ContainedCount
        {
            get
            {
                return Container.Count;
            }
        }

        /// <summary>
        /// Searches all descendants recursively; the container itself does not count as a match.
        /// </summary>
        public override bool Contains(INode node)
        {
            bool found = false;
            foreach (INode child in this.Contained)
            {
                if (child == node || child.Contains(node))
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Remove a node from the ContainerImpl
        /// </summary>
        /// <param name="control">The node to remove</param>
        public void RemoveControl(INode control)
        {
            // Not-found returns -1, which makes removal a no-op. Otherwise the node is removed
            // first, then detached, then Changed fires.
            int index = IndexOfControl(control);
            if (index != -1)
            {
                this.Container.RemoveAt(index);
                ChildControlRemoved(control, index);
                OnChanged();
            }
        }

        /// <summary>
        /// Always takes index 0, so each child is reported with position 0. Changed fires once at
        /// the end, even when the container was already empty.
        /// </summary>
        protected void RemoveAllControls()
        {
            while (this.ContainedCount > 0)
            {
                INode control = this.Container[0];
                this.Container.RemoveAt(0);
                this.ChildControlRemoved(control, 0);
            }

            this.OnChanged();
        }

        protected virtual void ChildControlAdded(INode control, int position)
        {
            control.ParentLink.SetParent(this);
            control.Changed += new EventHandler<EventArgs>(ChildChanged_Event);

            this.OnContentsChanged();
        }


        protected virtual void ChildControlRemoved(INode control, int position)
        {
            control.ParentLink.SetParent(null);
            // Unsubscribing with a new delegate works because delegates compare equal by target
            // and method.
            control.Changed -= new EventHandler<EventArgs>(ChildChanged_Event);

            this.OnContentsChanged();
        }

        protected virtual void OnContentsChanged()
        {
            if (ContentsChanged != null)
                ContentsChanged(this, null);
        }

        /// <summary>
        /// Determine the index of one of the subnodes of the ContainerImpl
        /// </summary>
        /// <param name="control">The node to look for in the ContainerImpl</param>
        /// <returns>The index of the control, -1 if not found</returns>
        public int IndexOfControl(INode control)
        {
            return Container.IndexOf(control);
        }

        /// <summary>
        /// Insert a node into into the ContainerImpl at a position
        /// </summary>
        /// <param name="control">The node to insert into the ContainerImpl</param>
        /// <param name="position">The position to insert the node at</param>
        /// <returns>The position the node was inserted at.</returns>
        public int InsertChild(INode control, int position)
        {
            Container.Insert(position, control);
            ChildControlAdded(control, position);
            OnChanged();

            return position;
        }

        void ChildChanged_Event(object sender, EventArgs e)
        { 
            this.ChildChanged();
        }


        /// <summary>
        /// Override point; the default simply passes the child's change upward as this container's
        /// Changed.
        /// </summary>
        protected virtual void ChildChanged()
        {
            OnChanged();
        }

        public IEnumerable<INode> Contained
        {
            get
            {
                return Container;
            }
        }
        
        protected INode Get(int index)
        {
            return Container[index];
        }

        /// <summary>
        /// Depth-first preorder: each child is appended before its own descendants.
        /// </summary>
        public override void AddNodes(List<INode> nodes)
        {
            foreach (INode node in Contained)
            {
                nodes.Add(node);
                node.AddNodes(nodes);
            }
        }

        /// <summary>
        /// The &amp;= keeps validating every child after a failure. Children get the prefix name
        /// plus "." plus this description, for example "Form" and "Panel" give "Form.Panel".
        /// </summary>
        public override bool IsValid(String name)
        {
            bool valid = base.IsValid(name);

            String desc = name + "." + DesignTimeDescription;
            foreach (INode node in Contained)
            {
                valid &= node.IsValid(desc);
            }

            return valid;
        }

        public virtual bool LoadSubControls()
        {
            return false;
        }

        public virtual void UnloadSubControls()
        {
        }

        /// <summary>
        /// Null until SetDesignTimeDescription is called.
        /// </summary>
        public sealed override String DesignTimeDescription
        {
            get
            {
                return designTimeDescription;
            }
        }

        public void SetDesignTimeDescription(String name)
        {
            designTimeDescription = name;
            OnDescriptionChanged();
        }

        protected static INode FactoryConstruct(Core.Network owner, Derived control, GuiConstructionMethod method, GuiConstructorDetails details)
        {
            return FactoryConstruct(owner, control, method, details, true);
        }

        /// <summary>
        /// bindToModel is used only in the non-attribute branch. When JIT dependencies are loaded,
        /// sub-controls of an IChapter are not loaded here.
        /// </summary>
        protected static INode FactoryConstruct(Core.Network owner, Derived control, GuiConstructionMethod method, GuiConstructorDetails details, bool bindToModel)
        {
            INode node = null;

            if (method == GuiConstructionMethod.FromAttributes)
            {
                Derived cast = control;
                node = cast;
                if (owner.LoadedJITDependencies)
                {
                    if (cast is IChapter == false)//Chapters load differently
                        LoadSubControls(owner, cast, details);
                }
                else
                    LoadSubControls(owner, cast, details);                
            }
            else
            {
                node = StandardControlImpl<Derived>.FactoryConstruct(owner, control, method, details, bindToModel);
            }

            return node;
        }

        /// <summary>
        /// Children are added before attributes are applied, so SetAttributes overrides can see
        /// them.
        /// </summary>
        static void LoadSubControls(Core.Network owner, Derived cast, GuiConstructorDetails details)
        {
            foreach (INode node in LayoutManager.LoadGUISubControls(owner, details.GuiNode, details.NetworkConfigManager, details.LoadContained))
            {
                cast.Add(node);
            }

            cast.SetAttributes(owner, details.Attributes);
        }    

        public override string PrintTag
        {
            get
            {
                return String.Empty;
            }
        }

        
        public virtual void Print(System.Xml.XmlWriter output)
        {
            foreach (INode node in Container)
            {
                PrintHelper.PrintWithTag(output, node);
            }
        }

        /// <summary>
        /// Visible when there is no parent, or when the parent reports itself visible.
        /// </summary>
        public virtual bool IsVisible
        {
            get
            {
                return ParentLink.Parent == null || ParentLink.Parent.IsVisible;
            }
        }
    }
}
