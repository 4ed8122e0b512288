/*
 * Edits a string attribute as a group box with one caption label and one NodeSelectorCombo per
 * BindInfo. The value is the selected nodes' qualified names, joined by commas. attributeList,
 * m_selectedNodes and m_nodeCombos run in parallel by index. Before the control is built, the
 * value comes from the initial selections; after that, it comes from the combos.
 */
namespace DorsaTro.CommonGui
	{
	using DorsaTro.DesignEngine.NodeNetwork.Core;
	using DorsaTro.DesignEngine.NodeNetwork;
	using DorsaTro.PELRETOInfragisticsControls;
	using DorsaTro.GuiComponents;

	using Infragistics.Win.Misc;

	using System;
	using System.Collections.Generic;
	using System.Text;

    /// <summary>
    /// A string attribute with a selection of nodes
    /// </summary>
    public sealed partial class NetworkNodeAttribute : AttributeBase<UltraGroupBox>
		{
		#region Fields
		/// <summary>
		/// Combos for selecting nodes
		/// </summary>
		private List<NodeSelectorCombo> m_nodeCombos;
		/// <summary>
		/// Info about the selection combos
		/// </summary>
      private readonly IList<BindInfo> attributeList;
		/// <summary>
		/// The nodes to be selected
		/// </summary>
		private readonly IList<IBindableNode> m_selectedNodes;
		/// <summary>
		/// The node network
		/// </summary>
		private readonly Network m_nodeNetwork;
		#endregion
		#region Constructor
		/// <summary>
		/// Construct a network attribute
		/// </summary>
		/// <param name="name"></param>
		/// <param name="attributeList"></param>
      /// <param name="selectedNodes"></param>
      public NetworkNodeAttribute (string name, IList<BindInfo> attributeList, Network nodeNetwork, IList<IBindableNode> selectedNodes)
         : this (name, attributeList, nodeNetwork, selectedNodes, true)
			{
			}
		#endregion
		#region Method overrides
	   /// <summary>
	   /// Builds the rows top-down, 4 pixels apart. Combos go in a second pass, once the widest
	   /// label is known.
	   /// </summary>
	   protected override UltraGroupBox ConstructControl ()
         {
         UltraGroupBox result = new UltraGroupBox ();
         int top = 4;

         int labelWidth = 0;

         for (int i = 0; i < attributeList.Count; i++)
            {
            PELRETOUltraLabel childPanelLabel = new PELRETOUltraLabel ();
            childPanelLabel.Parent = result;
            childPanelLabel.Top = top;
            childPanelLabel.Text = attributeList [i].Caption;
            childPanelLabel.Left = 4;
            childPanelLabel.AutoSize = true;
            // Tracks the widest caption so all combos line up in one column.
            labelWidth = Math.Max (labelWidth, childPanelLabel.PreferredSize.Width);
            NodeSelectorCombo combo = new NodeSelectorCombo ();
            combo.Init (m_nodeNetwork, attributeList [i].NodeType, true);
            // m_selectedNodes is read at the same index, so it must have at least as many items as
            // attributeList.
            combo.SelectedNode = m_selectedNodes [i];
            combo.Parent = result;
            combo.Top = top;
            // e.g. with combos 21 high, rows sit at 4, 29, 54, and top ends one gap below the last
            // row.
            top += combo.Height + 4;
            m_nodeCombos.Add (combo);
            }

         // Done after the loop because the column position depends on every label's width.
         foreach (NodeSelectorCombo combo in m_nodeCombos)
            combo.Left = labelWidth + 8;

         result.Height = top;
         result.Width = m_nodeCombos [0].Right + 4;
         return result;
         }

		public override string AttributeValue
			{
			get {
				StringBuilder sb = new StringBuilder ();
				bool space = true;
				for (int i = 0; i < attributeList.Count; i++)
				   {
                  string qualifiedName = string.Empty;
                  if (Control == null)
                     {
                     // handle case when we haven't constructed the panel 
                     // yet because we haven't selected the tree node
                     if (m_selectedNodes [i] != null)
                        qualifiedName = m_selectedNodes [i].QualifiedName (m_nodeNetwork);
                     }
                  else 
                     {
                     IBindableNode param = m_nodeCombos [i].SelectedNode;
                     if (param != null)
                        qualifiedName = param.QualifiedName (m_nodeNetwork);
                     }
					// A slot with no selection still adds an empty name, so positions stay
					// aligned, e.g. "A.x,,B.y".
					sb.AppendFormat ("{0}{1}", space ? "" : ",", qualifiedName);
					space = false;
					}
				return sb.ToString ();
				}
			}
		#endregion
		}

	}
