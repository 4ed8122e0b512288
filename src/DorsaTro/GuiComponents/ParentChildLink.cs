/*
 * Tracks where a node sits in a container tree and raises move notifications when that placement
 * changes. The two-argument SetParent checks that attach and detach agree with the parent's
 * Contained list, sets Parent, raises Moved on this link, then walks all contained descendants
 * depth-first and raises ParentMoved on each. The four-argument overload leaves Parent alone and
 * raises MovedEx with old and new positions, then ParentMovedEx through descendants the same way.
 * OwningPage and RootChapter climb Parent links upward.
 */
namespace DorsaTro.GuiComponents
{
	using DorsaTro.PELRETOThreading;
	using System;

	public sealed class ParentChildLink
	{
		public IDSEContainerControl Parent;
		public INode ProxyParent;
		public readonly INode Child;
		public readonly BucketManager BucketManager;

		internal ParentChildLink( INode child, BucketManager bm )
		{
			BucketManager = bm;
			Child = child;
		}

		public ParentChildLink( INode child ) : this( child, new BucketManager() )
		{
		}

		internal void SetParent( IDSEContainerControl newParent )
		{
			if ( newParent == null )
			{
				// Detaching is refused while the current parent still lists this child, so the
				// parent must drop it from Contained first; passing null to an already detached
				// child just raises the events again.
				if ( Parent != null && DoesParentRefChild( Parent ) )
				{
					Throw( "Internal Error: cannot remove parent from a child that refers to the parent." );
				}
			}
			else
			{
				// A child must be detached (Parent null) before it can be given another parent.
				if ( Parent != null )
				{
					Throw( "Internal Error: cannot give a new parent to a child that already has one." );
				}
				// Attaching needs the new parent to already contain the child, so the caller adds
				// it to Contained before this call.
				if ( !DoesParentRefChild( newParent ) )
				{
					Throw( "Internal Error: cannot give a new parent to a child if the parent does not refer to the child." );
				}
			}

			Parent = newParent;
			if ( Moved != null )
			{
				Moved( this, null );
			}

			OnMoved( Child as IDSEContainerControl );
		}

		internal void SetParent( IDSEContainerControl oldParent, int oldIndex, IDSEContainerControl newParent, int newIndex )
		{
			// Parent is not assigned here; only the notifications carry the old and new parent and
			// index.
			EventSource.TriggerSync( MovedEx, this, new MovedEventArgs( oldParent, oldIndex, newParent, newIndex ) );

			TransmitParentMoved( Child as IDSEContainerControl, oldParent, oldIndex, newParent, newIndex );
		}

		private static void TransmitParentMoved( IDSEContainerControl control, IDSEContainerControl oldParent, int oldIndex,
			IDSEContainerControl newParent, int newIndex )
		{
			if ( control != null )
			{
				foreach ( INode child in control.Contained )
				{
					// Each descendant gets its own MovedEventArgs instance, all holding the same
					// values.
					if ( child.ParentLink.ParentMovedEx != null )
					{
						child.ParentLink.ParentMovedEx( child.ParentLink,
							new MovedEventArgs( oldParent, oldIndex, newParent, newIndex ) );
					}

					TransmitParentMoved( child as IDSEContainerControl, oldParent, oldIndex, newParent, newIndex );
				}
			}
		}

		private static void OnMoved( IDSEContainerControl control )
		{
			if ( control != null )
			{
				foreach ( INode child in control.Contained )
				{
					if ( child.ParentLink.ParentMoved != null )
					{
						child.ParentLink.ParentMoved( child.ParentLink, null );
					}

					OnMoved( child as IDSEContainerControl );
				}
			}
		}

		/// <summary>
		/// Compares by reference, scanning Contained until the first match.
		/// </summary>
		private bool DoesParentRefChild( IDSEContainerControl parent )
		{
			bool foundChild = false;
			foreach ( INode childInParent in parent.Contained )
			{
				if ( childInParent == Child )
				{
					foundChild = true;
					break;
				}
			}

			return foundChild;
		}

		private static void Throw( string msg )
		{
			throw new DorsaTro.Exceptions.DSEException( msg );
		}

		/// <summary>
		/// Starts at Parent rather than this node and climbs until a page or chapter is met;
		/// returns null when no ancestor is one.
		/// </summary>
		public IDisplayablePageOrChapter OwningPage()
		{
			IDisplayablePageOrChapter owningPage = null;

			IDSEContainerControl parent = Parent;
			if ( parent != null )
			{
				owningPage = parent as IDisplayablePageOrChapter;
				while ( owningPage == null && parent.ParentLink.Parent != null )
				{
					parent = parent.ParentLink.Parent;
					owningPage = parent as IDisplayablePageOrChapter;
				}
			}

			return owningPage;
		}

		/// <summary>
		/// For child, then A, then B with B parentless, this returns B; with no parent it returns
		/// null.
		/// </summary>
		public IDSEContainerControl RootChapter()
		{
			IDSEContainerControl root = Parent;
			while ( root != null && root.ParentLink.Parent != null )
			{
				root = root.ParentLink.Parent;
			}

			return root;
		}


		/// <summary>
		/// Parent wins over ProxyParent whenever both are set.
		/// </summary>
		public INode ParentOrProxyParent
		{
			get
			{
				if ( Parent != null )
				{
					INode parentCopy = Parent;
					return parentCopy;
				}
				else
				{
					return ProxyParent;
				}
			}
		}

		public event EventHandler<EventArgs> Moved;

		public event EventHandler<EventArgs> ParentMoved;

		public event EventHandler<MovedEventArgs> MovedEx;

		public event EventHandler<MovedEventArgs> ParentMovedEx;

		public class MovedEventArgs : EventArgs
		{
			public readonly IDSEContainerControl OldParent;
			public readonly IDSEContainerControl NewParent;
			public readonly int OldIndex;
			public readonly int NewIndex;

			public MovedEventArgs( IDSEContainerControl oldParent, int oldIndex,
				IDSEContainerControl newParent, int newIndex )
			{
				OldParent = oldParent;
				NewParent = newParent;
				OldIndex = oldIndex;
				NewIndex = newIndex;
			}
		}
	}
}
