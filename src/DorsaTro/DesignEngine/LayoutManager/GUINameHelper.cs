namespace DorsaTro.DesignEngine.LayoutManager
	{
	using DorsaTro.Common.Persistence;
	using DorsaTro.CommonGui;
	using DorsaTro.PELRETOThreading;
	using DorsaTro.GuiComponents;

	using System;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;

	/// <summary>
	/// This manages the name of an instance of an INode. The idea is that 
	/// one of these belongs to an INode and provides the Name property.
	/// It keeps the name unique among the nodes in the same container.
	/// </summary>
	public class GUINameHelper
		{
		#region Fields
		/// <summary>
		/// The node that owns this
		/// </summary>
		private readonly INode m_node;
		/// <summary>
		/// The current text this node desires for its name.
		/// This name may or may not be in used by another node.
		/// </summary>
		private string m_name;
		/// <summary>
		/// Set when a move into a different, non-null parent is about to happen.
		/// </summary>
		private bool m_moveToNewParent;
		private event EventHandler<EventArgs> m_nameChanged;
		private event EventHandler<EventArgs> m_fQNameChanged;
		#endregion
		#region Constructors and Destructors
		public GUINameHelper (INode node)
			{
			m_node = node;
			// Three link events cover completion of a move, the move about to happen, and a move
			// of an ancestor.
			node.ParentLink.Moved += new EventHandler<EventArgs> (ParentMoveHasCompleted);
			node.ParentLink.MovedEx += new EventHandler<ParentChildLink.MovedEventArgs>(ParentMoveAboutToHappen);
         node.ParentLink.ParentMovedEx += new EventHandler<ParentChildLink.MovedEventArgs>(ParentParentHasMoved);
         }
      #endregion
      #region Events
		public event EventHandler<EventArgs> NameChanged {
			add {
				m_nameChanged += value;
				}
			remove {
				m_nameChanged -= value;
				}
			}
		public event EventHandler<EventArgs> FQNameChanged {
			add {
				m_fQNameChanged += value;
				}
			remove {
				m_fQNameChanged -= value;
				}
			}
		#endregion
		#region Event handlers
		private void ParentMoveHasCompleted(object sender, EventArgs e)
			{
				// A node without a name gets one on arrival; a named node moved into a different
				// parent is checked against its new siblings. Leaving the old parent (no parent yet)
				// is not the arrival.
				bool moved = m_moveToNewParent && m_node.ParentLink.Parent != null;
				if (moved)
					m_moveToNewParent = false;
				if (moved || string.IsNullOrEmpty (m_name))
					EnsureUniqueName ();
         }
      private void ParentMoveAboutToHappen (object sender, ParentChildLink.MovedEventArgs e)
			{
         // Notes a move into a new parent, so uniqueness is checked once the node has joined it; a
         // removal (null parent) needs no name.
         m_moveToNewParent = e.NewParent != e.OldParent && e.NewParent != null;
         // A node that has already joined the new parent is checked at once.
         if (m_moveToNewParent && m_node.ParentLink.Parent == e.NewParent)
            {
            m_moveToNewParent = false;
            EnsureUniqueName ();
            }
			}
      private void ParentParentHasMoved (object sender, ParentChildLink.MovedEventArgs e)
         {
         // The own name is unchanged, but the fully qualified name includes the ancestors, so
         // listeners are told.
         if (e.NewParent != e.OldParent)
            ReportFQNameChange ();
         }
      #endregion
      #region Private methods
      private void EnsureUniqueName ()
			{
			string oldName = m_name;
			if (string.IsNullOrEmpty (m_name))
				{
				// A default name comes from the factory's friendly type name, with a fixed
				// fallback.
				m_name = GuiFactory.Instance (m_node.OwningNetwork).FriendlyNameFor (m_node.GetType (), false);
				if (m_name == null)
					m_name = "New Element";
				}
			UniquifyName ();
			// Listeners always hear something, because even with the same name the qualified name
			// may differ under the new parent.
			if (m_name != oldName)
				ReportNameChange ();
			else
			   ReportFQNameChange ();
			}
		/// <summary>
		/// Tweak the name till it is unique
		/// </summary>
		private void UniquifyName ()
			{
			IDSEContainerControl parent = m_node.ParentLink.Parent;
			if (!IsUnique (parent, m_name))
				{
				int i = 1;
				// Trailing digits are stripped before numbering, so "Pump3" clashing becomes
				// "Pump1", "Pump2", and so on, not "Pump31".
				string name = Regex.Replace (m_name, @"(\d+)$", "");
				// Ends because a parent holds a finite number of names.
				while (true)
					{
					string candidateName = string.Format ("{0}{1}", name, i);
					if (IsUnique (parent, candidateName))
						{
						m_name = candidateName;
						return;
						}
					i += 1;
					}
				}
			}
		/// <summary>
		/// Add the name attribute
		/// if not null or empty
		/// </summary>
		/// <param name="list"></param>
		public void AddEditableAttributes (IList<AttributeBase> list)
			{
			if (!string.IsNullOrEmpty (Name))
            list.Insert (0, new StringAttribute ("Element Name", PersistanceV1.COMPONENT_NAME_STR, Name));
			}
      /// <summary>
      /// Set the attributes for this name helper
      /// </summary>
      /// <param name="list"></param>
      public void SetAttributes (AttributeList list)
         {
			// we need to know whether our name is changing
			string oldName = m_name;
			// An empty or missing name leaves the current one in place.
			string requestedName = list.GetAttributeValueDefault (PersistanceV1.COMPONENT_NAME_STR, (string) null);
			if (!string.IsNullOrEmpty (requestedName))
				{
				m_name = requestedName;
				UniquifyName ();
				}
			// if we had a previous name and the name has changed 
			// we need to report this
			if (!string.IsNullOrEmpty (oldName) && oldName != m_name)
				ReportNameChange ();
			}
		/// <summary>
		/// Fire both events
		/// </summary>
		private void ReportNameChange ()
			{
			EventSource.TriggerSync<EventArgs> (m_nameChanged, this, EventArgs.Empty);
         ReportFQNameChange ();
			}

      private void ReportFQNameChange ()
         {
         EventSource.TriggerSync<EventArgs> (m_fQNameChanged, this, EventArgs.Empty);
			}
		/// <summary>
		/// Check that a candidate name is unique
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="candidateName"></param>
		/// <returns></returns>
		private bool IsUnique (IDSEContainerControl parent, string candidateName)
			{
			bool unique = true;
			if (parent != null)
				foreach (INode node in parent.Contained)
					{
					IGUILayoutControl candidateTarget = node as IGUILayoutControl;
					// Comparison is case-insensitive, and the node itself is skipped so it never
					// clashes with its own name.
					if (candidateTarget != null && candidateTarget != m_node &&
							 string.Compare (candidateTarget.ElementName, candidateName, true) == 0)
						{
						unique = false;
						break;
						}
					}
			return unique;
			}
		#endregion
		#region Public properties
		/// <summary>
		/// Accessor for the name attribute
		/// </summary>
		public string Name
			{
			get { return m_name; }
			}
		#endregion
		}
	}
