using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DorsaTro.PELRETOThreading;
using DorsaTro.Exceptions;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Sorts pseudo elements into hierarchical buckets, determines widths for each pseudo element, and re-aligns GUIControls
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class Aligner : Control
    {
        /// <summary>
        /// Every thread gets its own Aligner, so all bucket bookkeeping happens on one GUI thread;
        /// threadChecker enforces this on each entry point.
        /// </summary>
        private delegate void CalculateRequiredDelegate();
        [ThreadStatic]
        static private Aligner threadAligner;

        private List<AlignedBucketManager> bucketManagers; // used to iterate through pseudo element structure in X and Y        
        private bool aligningRequired; // indicates that calculations are required        
        private int suspensionDepth; // indicates if the aligner has been temporarily stopped        
        private ThreadChecker threadChecker;

        private Dictionary<Control, LinkedListNode<AlignedElement>> elementMap;
        private Dictionary<BucketInfo, List<LinkedListNode<AlignedElement>>> buckets;
        private Dictionary<AlignedElement, BucketInfo> bucketIndex;
        private List<LinkedListNode<AlignedElement>> alignList;
        private Dictionary<AlignedElement, object> visited;

        #region Creation and Destruction

        private Aligner()
        {
            bucketManagers = new List<AlignedBucketManager>();
            threadChecker = new ThreadChecker();

            // A window handle is created so that aligning work can be posted onto this control's
            // GUI queue.
            CreateHandle();
        }

        /// <summary>
        /// Gets a the thread-aligner for the current thread
        /// </summary>
        public static Aligner Instance { get { return threadAligner; } }
   
        /// <summary>
        /// Creates a thread-aligner for the current thread
        /// </summary>
        public static void CreateInstanceForThisThread()
        {
            // At most one aligner may exist per thread; a second create throws.
            if (threadAligner == null)
                threadAligner = new Aligner();
            else
                throw new DorsaTro.Exceptions.DSEException("Bug!! - can't have two Aligner instances attached to the same thread");
        }
        
        /// <summary>
        /// Clears the thread-aligner from the current thread
        /// </summary>
        public static void ClearInstanceForThisThread()
        {
            if (threadAligner == null)
                throw new DorsaTro.Exceptions.DSEException("Bug!! - there is no Aligner instance to clear on this thread");
            else
            {
                threadAligner.Dispose();
                threadAligner = null;
            }
        }

        #endregion

        #region Account for BucketManagers

        /// <summary>
        /// Called by the BucketManager that wants their bucket to be managed by the alginer
        /// </summary>
        /// <param name="newManager">The bucket manager to add to the aligner</param>
        internal void AddBucketManager(AlignedBucketManager newManager)
        {
            threadChecker.Check();

            bucketManagers.Add(newManager);            
            newManager.AlignmentRefresh += BucketManager_AlignmentRefresh;
        }

        /// <summary>
        /// Called by the BucketManager that wants to remove their bucket from the aligner
        /// </summary>
        /// <param name="newManager">The bucket manager to remove from the aligner</param>
        internal void RemoveBucketmanager(AlignedBucketManager newManager)
        {
            threadChecker.Check();

            if (bucketManagers.Contains(newManager))
            {
                bucketManagers.Remove(newManager);
                newManager.AlignmentRefresh -= BucketManager_AlignmentRefresh;
                CalculateRequired();                
            }
        }

        /// <summary>
        /// Recalculate the items within the bucket manager's control
        /// </summary>
        /// <param name="sender">The BucketManager that has requested realignment</param>
        /// <param name="e">Any arguments provided with the realignement request</param>
        private void BucketManager_AlignmentRefresh(object sender, EventArgs e)
        {
            // Ensure we are on the correct thread
            threadChecker.Check();
            CalculateRequired();            
        }
        #endregion       
       
        #region Account for whether the system needs to realign

        /// <summary>
        /// Signals to the aligner that, at the finish of the current block of thread processing, the 
        /// aligner should do some work to align all of the objects under its care.
        /// </summary>
        public void CalculateRequired()
        {
            // The flag merges repeated requests into a single posted DoAlign until that one has
            // run.
            if (!aligningRequired)
            {
                aligningRequired = true;

                ThreadUtils.PostOntoGUIQueue(this, new CalculateRequiredDelegate(DoAlign));                
            }
        }

        /// <summary>
        /// These do nothing on threads with no aligner, so layout code can call them from any
        /// thread.
        /// </summary>
        public static void SuspendIfAvailable()
        {
            if (threadAligner != null)
                threadAligner.Suspend();
        }

        public static void ResumeIfAvailable()
        {
            if (threadAligner != null)
                threadAligner.Resume();
        }

        public void Suspend()
        {
            threadChecker.Check();

            suspensionDepth++;
        }

        public void Resume()
        {
            threadChecker.Check();

            // Suspend and Resume nest, so every Suspend needs a matching Resume. Only the
            // outermost Resume asks for an alignment, and an extra Resume drives the depth below
            // zero, which blocks aligning.
            suspensionDepth--;

            if (suspensionDepth == 0)
            {
                CalculateRequired();
            }
        }

        /// <summary>
        /// Cause the aligner to wrok through its bucket managers in order to generate control alignments
        /// </summary>
        private void DoAlign()
        {
            threadChecker.Check();           

            // this is done because when the aligner is suspended the bucket manager might still ask for realignment
            if (suspensionDepth != 0)
                aligningRequired = false;
            else if (aligningRequired)
            {
                // Calculate the alignment data we need
                DoCalculations();

                // No need to align again, unless it becomes necessary.
                aligningRequired = false;

                // Update the display
                foreach (AlignedBucketManager mgr in bucketManagers)
                {
                    mgr.RefreshMinSize();
                }
            }
        }

        private void DoCalculations()
        {
            elementMap = new Dictionary<Control, LinkedListNode<AlignedElement>>();

            buckets = new Dictionary<BucketInfo, List<LinkedListNode<AlignedElement>>>();
            bucketIndex = new Dictionary<AlignedElement, BucketInfo>();

            // Only managers that report NeedsAlignment take part. A control present in several
            // managers keeps only its last list node in elementMap.
            foreach (AlignedBucketManager mgr in bucketManagers)
            {
                if (mgr.NeedsAlignment)
                {
                    for (LinkedListNode<AlignedElement> element = mgr.FirstElement; element != null; element = element.Next)
                    {
                        elementMap[element.Value.Control] = element;

                        // Work out which bucket the current alignedElement belongs to (if any)
                        BucketInfo bucket = GenerateBucketInformation(element.Value);

                        // Index the element by its bucket (if any)
                        if (bucket != null)
                        {
                            bucketIndex[element.Value] = bucket;

                            if (!buckets.ContainsKey(bucket))
                                buckets[bucket] = new List<LinkedListNode<AlignedElement>>();

                            buckets[bucket].Add(element);
                        }
                    }
                }
            }

            alignList = new List<LinkedListNode<AlignedElement>>();
            visited = new Dictionary<AlignedElement, object>();

            // Traverse orders elements so that each one comes after its left neighbour and after
            // every member of its bucket's left neighbours. GetLeft then reads positions that are
            // already worked out.
            foreach (LinkedListNode<AlignedElement> node in elementMap.Values)
                Traverse(node);

            foreach (LinkedListNode<AlignedElement> node in alignList)
            {
                BucketInfo bucket;
                int left, width;

                if (bucketIndex.TryGetValue(node.Value, out bucket))
                {
                    left = GetLeft(bucket);
                    width = GetWidth(bucket);
                }
                else
                {
                    LinkedListNode<AlignedElement> prev = node.Previous;
                    // An element with no bucket sits just after its left neighbour. For example, a
                    // neighbour at left 10 with width 40 puts it at 50, at its own minimum width.
                    left = (prev == null) ? 0 : prev.Value.CalculatedLeft + prev.Value.CalculatedWidth;
                    width = node.Value.MinSize.Width;
                }

                node.Value.CalculatedLeft = left;
                node.Value.CalculatedWidth = width;
            }
        }

        void DebugDump()
        {
            Console.WriteLine();
            Console.WriteLine("---------------------------------------------------");

            foreach (BucketInfo key in buckets.Keys)
            {
                Console.WriteLine("Bucket: ");

                foreach (LinkedListNode<AlignedElement> node in buckets[key])
                {
                    AlignedElement el = node.Value;
                    Console.WriteLine("\t{0}, {1}, {2} {3}", el.Control, el.Description, el.MinSize.Width, el.MinSize.Height);
                    Console.WriteLine("\t\t{0}  {1}  {2}", el.CalculatedLeft, el.CalculatedWidth, el.Affinity);
                    Console.WriteLine();
                }
            }

            Console.WriteLine("----------------------------------------------------");
            Console.WriteLine();
        }

        private static BucketInfo GenerateBucketInformation(AlignedElement el)
        {
            string bucket = el.Bucket;
            BucketInfo info = null;

            // An element with an empty bucket name gets no bucket and is laid out only after its
            // left neighbour.
            if (!String.IsNullOrEmpty(bucket))
            {
                INode childAtLevel = el.OwningControl;
                INode parentAtLevel = el.OwningControl.ParentLink.ParentOrProxyParent;

                info = new BucketInfo();
                info.AddAttribute(new BucketNameAttribute(bucket));

                // Walks up the parents so each level's bucket manager can add or remove
                // attributes. The walk stops early once the info is empty.
                while (!info.IsEmpty && parentAtLevel != null)
                {
                    parentAtLevel.ParentLink.BucketManager.ResolveBucket(childAtLevel, info);

                    childAtLevel = parentAtLevel;
                    parentAtLevel = parentAtLevel.ParentLink.ParentOrProxyParent;
                }
            }

            return info;
        }

        private void Traverse(LinkedListNode<AlignedElement> el)
        {
            if (el != null && !visited.ContainsKey(el.Value))
            {
                // An element is marked before recursing, so cycles through bucket members end
                // instead of recursing without limit.
                visited[el.Value] = null;

                Traverse(el.Previous);

                BucketInfo bucket;

                // add all nodes in this bucket in sequence
                if (bucketIndex.TryGetValue(el.Value, out bucket) && buckets.ContainsKey(bucket))
                {
                    foreach (LinkedListNode<AlignedElement> inBucket in buckets[bucket])
                        Traverse(inBucket);
                }

                alignList.Add(el);
            }
        }

        /// <summary>
        /// Calculates the start of a bucket on its X-axis
        /// </summary>
        int GetLeft(BucketInfo bucket)
        {
            // A bucket starts at the rightmost end of its members' left neighbours. For example,
            // if neighbours end at 50 and 80, every member starts at 80.
            int left = 0;

            foreach (LinkedListNode<AlignedElement> eachItem in buckets[bucket])
            {
                LinkedListNode<AlignedElement> prev = eachItem.Previous;
                int itemLeft = (prev == null) ? 0 : prev.Value.CalculatedLeft + prev.Value.CalculatedWidth;
                left = Math.Max(left, itemLeft);
            }

            return left;
        }

        /// <summary>
        /// Calculates the width of a bucket on its X-axis
        /// </summary>
        int GetWidth(BucketInfo bucket)
        {
            int width = 0;

            // A bucket is as wide as its widest member's minimum width, so every member in the
            // column gets the same width.
            foreach (LinkedListNode<AlignedElement> eachItem in buckets[bucket])
                width = Math.Max(width, eachItem.Value.MinSize.Width);

            return width;
        }
        #endregion
    }
}
