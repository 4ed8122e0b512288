namespace DorsaTro.Attributes
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Defines a custom design editor node.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DesignNodeAttribute : Attribute
    {
        #region Private Variables

        private string oldNode;
        private ShapeType nodeType;
        private Tuple<double, double> size;
        private DesignNodeEdge inputEdge;
        private DesignNodeEdge outputEdge;
        private List<Tuple<string, DesignNodeEdge, double>> portSpecificEdgeDefinitions;
        private double rotation;
        private string nodeText;
        private Tuple<double, double> position;

        #endregion

        /// <summary>
        /// Gets the old node name.
        /// </summary>
        public string OldNode
        {
            get { return this.oldNode; }
            private set { this.oldNode = value; }
        }

        /// <summary>
        /// Gets or sets the visual representation of this node.
        /// </summary>
        public ShapeType NodeType
        {
            get { return this.nodeType; }
            private set { this.nodeType = value; }
        }

        /// <summary>
        /// Gets the size of this node.
        /// </summary>
        public Tuple<double, double> Size
        {
            get { return this.size; }
            set { this.size = value; }
        }

        /// <summary>
        /// Gets the input anchor edge.
        /// </summary>
        public DesignNodeEdge InputEdge
        {
            get { return this.inputEdge; }
            private set { this.inputEdge = value; }
        }

        /// <summary>
        /// Gets the output anchor edge.
        /// </summary>
        public DesignNodeEdge OutputEdge
        {
            get { return this.outputEdge; }
            private set { this.outputEdge = value; }
        }

        /// <summary>
        /// Gets an array of port names that must have a connection, they should be listed lowest possible edge first.
        /// </summary>
        public List<Tuple<string, DesignNodeEdge, double>> PortSpecificEdgeDefinitions
        {
            get { return this.portSpecificEdgeDefinitions; }
            private set { this.portSpecificEdgeDefinitions = value; }
        }

        /// <summary>
        /// Gets or sets the rotation of this node (applied at design time only).
        /// </summary>
        public double Rotation
        {
            get { return this.rotation; }
            set { this.rotation = value; }
        }

        /// <summary>
        /// Gets or sets the text to display on this node.
        /// </summary>
        public string Text
        {
            get { return this.nodeText; }
            set { this.nodeText = value; }
        }

        /// <summary>
        /// Gets or sets the initial position of this node.
        /// </summary>
        public Tuple<double, double> InitialPosition
        {
            get { return this.position; }
            set { this.position = value; }
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignNodeAttribute"/> class. 
        /// </summary>
        /// <param name="nodeType">Visual representation.</param>
        /// <param name="width">Width of node (where applicable).</param>
        /// <param name="height">Height of node (where applicable).</param>
        /// <param name="outEdge">Output anchor edge (where applicable).</param>
        /// <param name="inEdge">Input anchor edge (where applicable).</param>
        /// <param name="portDefinitions">Forces a connection to be made.</param>
        public DesignNodeAttribute(ShapeType nodeType, double width, double height, DesignNodeEdge outEdge, DesignNodeEdge inEdge, params string[] portDefinitions)
            : this(nodeType, width, height, outEdge, inEdge)
        {
            // The list stays null when no port definitions are passed, so readers must check for
            // null, not just empty.
            if (portDefinitions.Length > 0)
            {
                // Entries keep the order they were given, which the property summary asks to be
                // lowest edge first.
                this.PortSpecificEdgeDefinitions = new List<Tuple<string, DesignNodeEdge, double>>();
                foreach (var definition in portDefinitions)
                {
                    // The Length test adds nothing beyond IsNullOrWhiteSpace. Blank entries are
                    // skipped without error, but a null entry would throw on .Length first.
                    if (definition.Length > 0 && !string.IsNullOrWhiteSpace(definition))
                    {
                        // Split keeps every piece, so "Output:Right:0.5" gives three parts. A
                        // definition with no colon has only one part, so parts[1] throws
                        // IndexOutOfRangeException.
                        string[] parts = definition.Split(new[] { ':' }); // it will always be separated by a colon like "Output:Right"

                        DesignNodeEdge edge;
                        // Matching ignores case, so "RIGHT" and "right" both map to Right. Any
                        // other text, including an empty piece after the colon, gives Unset and is
                        // not rejected.
                        switch (parts[1].ToLowerInvariant())
                        {
                            case "top":
                                edge = DesignNodeEdge.Top;
                                break;
                            case "bottom":
                                edge = DesignNodeEdge.Bottom;
                                break;
                            case "left":
                                edge = DesignNodeEdge.Left;
                                break;
                            case "right":
                                edge = DesignNodeEdge.Right;
                                break;
                            default:
                                edge = DesignNodeEdge.Unset;
                                break;
                        }

                        // -0.0 stands for "no percentage given". It is kept when there is no third
                        // part, and also when there are four or more parts, because the parse only
                        // runs for exactly three.
                        var percentage = -0.0;
                        // TryParse uses the current culture, so "0,5" and "0.5" can read
                        // differently on different machines.
                        if (parts.Length == 3 && !double.TryParse(parts[2], out percentage))
                        {
                            // Set the value to -0.0d if we couldn't parse it (this is to tell the design that "we don't know how to interpret the values")
                            // so that we can add new features in later but still support backwards compatibility.
                            percentage = -0.0d;
                        }

                        this.PortSpecificEdgeDefinitions.Add(new Tuple<string, DesignNodeEdge, double>(parts[0], edge, percentage));
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignNodeAttribute"/> class. 
        /// </summary>
        /// <param name="nodeType">Visual representation.</param>
        /// <param name="width">Width of node (where applicable).</param>
        /// <param name="height">Height of node (where applicable).</param>
        /// <param name="outEdge">Output anchor edge (where applicable).</param>
        /// <param name="inEdge">Input anchor edge (where applicable).</param>
        public DesignNodeAttribute(ShapeType nodeType, double width, double height, DesignNodeEdge outEdge, DesignNodeEdge inEdge)
            : this(nodeType, width, height)
        {
            // The parameter order is out edge before in edge, which is the reverse of how they are
            // stored here.
            this.InputEdge = inEdge;
            this.OutputEdge = outEdge;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignNodeAttribute"/> class. 
        /// </summary>
        /// <param name="nodeType">Visual representation.</param>
        /// <param name="width">Width of node.</param>
        /// <param name="height">Height of node.</param>
        public DesignNodeAttribute(ShapeType nodeType, double width, double height)
            : this(nodeType)
        {
            this.Size = new Tuple<double, double>(width, height);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignNodeAttribute"/> class. 
        /// </summary>
        /// <param name="oldNode">Old node name.</param>
        public DesignNodeAttribute(string oldNode)
        {
            // Only OldNode is set here. NodeType keeps its default enum value, and Size and the
            // edges stay null or default.
            this.OldNode = oldNode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignNodeAttribute"/> class. 
        /// </summary>
        /// <param name="nodeType">Visual representation.</param>
        public DesignNodeAttribute(ShapeType nodeType)
        {
            this.NodeType = nodeType;
        }

        #endregion
    }
}
