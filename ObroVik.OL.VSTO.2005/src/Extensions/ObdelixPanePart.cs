/*
 * Builds a tree of rectangular pane parts that measure, lay out, hit-test, paint and track button
 * state for an owning container pane. Each part keeps its children in fParts. A size query adds up
 * the children's widths along the layout axis and takes the tallest child, while a part with no
 * children uses its own defaults. Assigning Bounds discards and recreates the children, then
 * UpdateBounds drops children until the rest fit and shares the spare space among floating
 * children. The constructor runs Initialize before CreateParts, so subclass overrides of both run
 * before the subclass constructor body does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace ObroVik.Extensions
{
	internal class ObdelixPanePart
	{

		/// <summary>
		/// Child parts in layout and paint order. Only Dispose sets this to null, so a disposed
		/// part must not be measured, laid out or painted.
		/// </summary>
		protected ArrayList fParts = null;
		private ObdelixContainerPane fOwner = null;
		protected ObdelixPanePart fParent = null;
		protected ObdelixTaskPaneButtonState fState = ObdelixTaskPaneButtonState.isUp;
		/// <summary>
		/// Copied straight into fState by the gallery item's CurrentItemIndex setter when the owner
		/// reports its index as active.
		/// </summary>
		protected ObdelixTaskPaneButtonState fFixedState = ObdelixTaskPaneButtonState.isUp;
		/// <summary>
		/// UpdateBounds removes the child with the smallest value first when space runs short.
		/// </summary>
		private int fPriority = 0;
		protected bool fFloating = false;
		internal Rectangle fBounds;
		protected int fDefaultHeight;
		protected int fDefaultWidth;
		/// <summary>
		/// Margin at both ends along the layout axis. fIntervalOffset is the gap between adjacent
		/// children.
		/// </summary>
		protected int fBoundsOffsetWidth = 0;
		protected int fBoundsOffsetHeight = 0;
		protected int fIntervalOffset = 0;
		protected bool fEnableDrag = true;
		/// <summary>
		/// When set, the parent's UpdateBounds fills this part's cross-axis size from the parent's
		/// bounds instead of centring the part's default height.
		/// </summary>
		internal bool fStretching = false;
		internal bool EnableDrag
		{
			get
			{
				return fEnableDrag;
			}
		}

		/// <summary>
		/// Position within the parent's child list, or -1 for a root part.
		/// </summary>
		public virtual int IndexOf()
		{
			int result = -1;
			if (fParent != null)
			{
				result = fParent.fParts.IndexOf(this);
			}
			return result;
		}

		protected virtual bool Disabled()
		{
			return false;
		}
		
		/// <summary>
		/// Tallest child wins, for example children of 16 and 20 give 20. Null children are
		/// skipped, and a part with no children reports its own fDefaultHeight.
		/// </summary>
		protected virtual int DefaultHeight
		{
			get
			{
				int maxHeight = 0;
				int curHeight = 0;
				if(fParts.Count > 0)
				{
					foreach(ObdelixPanePart part in fParts)
					{
						if(part != null)
						{
							curHeight = part.DefaultHeight;
							if(curHeight > maxHeight)
							{
								maxHeight = curHeight;
							}
						}
					}					
				}
				else
				{
					maxHeight = fDefaultHeight;
				}
				return maxHeight;
			}
		}
		
		/// <summary>
		/// Sum of the child widths plus two margins plus one interval between each pair of
		/// children. For example, horizontal children of 10, 20 and 30 with margin 2 and interval 1
		/// give 4 + 60 + 2 = 66. Vertical layout uses fBoundsOffsetHeight because its main axis is
		/// Y.
		/// </summary>
		public virtual int DefaultWidth
		{
			get
			{
				int result = 0;
				if(fParts.Count > 0)
				{
					foreach(ObdelixPanePart part in fParts)
					{
						if(part != null)
						{
							result += part.DefaultWidth;
						}
					}
					if(Owner.PaneLayout == ObdelixPaneLayout.plVertical)							
					{
						result = fBoundsOffsetHeight * 2 + result + fIntervalOffset * (fParts.Count - 1);
					}
					else
					{
						result = fBoundsOffsetWidth * 2 + result + fIntervalOffset * (fParts.Count - 1);
					}
				}
				else
				{
					result = fDefaultWidth;
				}
				return result;
			}
		}

		/// <summary>
		/// Same formula as DefaultWidth, but built from the children's RequiredWidth, which the
		/// caption replaces with its measured text width.
		/// </summary>
		public virtual int RequiredWidth
		{
			get
			{
				int result = 0;
				if (fParts.Count > 0)
				{
					foreach (ObdelixPanePart part in fParts)
					{
						if (part != null)
						{
							result += part.RequiredWidth;
						}
					}
					if (Owner.PaneLayout == ObdelixPaneLayout.plVertical)
					{
						result = fBoundsOffsetHeight * 2 + result + fIntervalOffset * (fParts.Count - 1);
					}
					else
					{
						result = fBoundsOffsetWidth * 2 + result + fIntervalOffset * (fParts.Count - 1);
					}
				}
				else
				{
					result = fDefaultWidth;
				}
				return result;
			}
		}

		/// <summary>
		/// Depth-first search that returns the first leaf, in child order, whose bounds hold the
		/// point. A container never tests its own bounds.
		/// </summary>
		internal virtual ObdelixPanePart FindPart(Point ACursorPos)
		{
			ObdelixPanePart retVal = null;
			if(fParts.Count > 0)
			{
				foreach(ObdelixPanePart part in fParts)
				{
					retVal = part.FindPart(ACursorPos);
					if(retVal != null)
					{
						break;
					}
				}
			}
			else
			{
				if(fBounds.Contains(ACursorPos))
				{
					retVal = this;
				}
			}
			return retVal;
		}
		
		internal bool UpdateState(Point ACursorPos, ObdelixTaskPaneButtonState AState)
		{
			bool retVal = false;
			// Begin/EndUpdate are paired through finally, so an exception from a child still ends
			// the update.
			Owner.BeginUpdate();
			try
			{
				if(fParts.Count > 0)
				{
					foreach(ObdelixPanePart part in fParts)
					{
						if(part.UpdateState(ACursorPos, AState))
						{
							retVal = true;
						}
						else
						{
							// Children that were not hit fall back to isUp, or to isDisabled if
							// they report Disabled, so only the part under the cursor keeps
							// AState.
							if(part.Disabled())
							{
								part.State = ObdelixTaskPaneButtonState.isDisabled;
							}
							else
							{
								part.State = ObdelixTaskPaneButtonState.isUp;
							}
						}
					}
				}
				else
				{
					retVal = fBounds.Contains(ACursorPos);
					if(retVal)
					{
						if(Disabled())
						{
							State = ObdelixTaskPaneButtonState.isDisabled;
						}
						else
						{
							State = AState;
						}
					}
				}
			}
			finally
			{
				Owner.EndUpdate();
			}
			return retVal;
		}
		
		/// <summary>
		/// Resets only the direct children.
		/// </summary>
		internal void ResetState(ObdelixTaskPaneButtonState AState, ObdelixPanePart current)
		{
			ResetState(AState, current, false);
		}

		internal void ResetState(ObdelixTaskPaneButtonState AState, ObdelixPanePart current, bool detail)
		{			
			foreach (ObdelixPanePart part in fParts)
			{
				if (part != current)
				{
					// The field is forced from isSelected to isPressed first, because the gallery
					// item's State setter refuses to leave isSelected; without this, AState could
					// not replace a selection.
					if (part.State == ObdelixTaskPaneButtonState.isSelected)
						part.fState = ObdelixTaskPaneButtonState.isPressed;
					part.State = AState;

					if (detail)
					{
						// With detail set, every level below is reset too, still skipping current.
						part.ResetState(AState, current, detail);
					}
				}
			}
		}

		/// <summary>
		/// Single pass that returns the same width as DefaultWidth together with the tallest
		/// child's height. UpdateBounds uses it for each child.
		/// </summary>
		protected void GetDefaultSize(out int width, out int height)
		{
			width = 0;
			height = 0;
			if (fParts.Count > 0)
			{
				int curWidth, curHeight;
				foreach (ObdelixPanePart part in fParts)
				{
					if (part != null)
					{
						part.GetDefaultSize(out curWidth, out curHeight);
						width = width + curWidth;
						if (curHeight > height)
						{
							height = curHeight;
						}
					}
				}
				if (Owner.PaneLayout == ObdelixPaneLayout.plVertical)
				{
					width = width + fBoundsOffsetHeight * 2 + fIntervalOffset * (fParts.Count - 1);
				}
				else
				{
					width = width + fBoundsOffsetWidth * 2 + fIntervalOffset * (fParts.Count - 1);
				}
			}
			else
			{
				width = fDefaultWidth;
				height = fDefaultHeight;
			}
		}

		/// <summary>
		/// Unlike GetDefaultSize, this does not skip null children.
		/// </summary>
		internal virtual void GetRequiredSize(out int width, out int height)
		{
			width = 0;
			height = 0;
			if (fParts.Count > 0)
			{
				int curWidth, curHeight;
				foreach (ObdelixPanePart part in fParts)
				{
					part.GetRequiredSize(out curWidth, out curHeight);
					width = width + curWidth;
					if (curHeight > height)
					{
						height = curHeight;
					}
				}
				if (Owner.PaneLayout == ObdelixPaneLayout.plVertical)
				{
					width = width + fBoundsOffsetHeight * 2 + fIntervalOffset * (fParts.Count - 1);
				}
				else
				{
					width = width + fBoundsOffsetWidth * 2 + fIntervalOffset * (fParts.Count - 1);
				}
			}
			else
			{
				width = fDefaultWidth;
				height = fDefaultHeight;
			}
		}

		/// <summary>
		/// Returns the first match found in the child subtrees. A part with no children returns
		/// null.
		/// </summary>
		internal virtual ObdelixPanePart GetHighlightPart(IntPtr formHandle)
		{
			ObdelixPanePart result = null;
			foreach (ObdelixPanePart part in Parts)
			{
				result = part.GetHighlightPart(formHandle);
				if (result != null)
					break;
			}
			return result;
		}

		/// <summary>
		/// Takes its sizes from the owner, with the XP preset forcing a height of 20. Overrides
		/// call this first and then adjust the fields.
		/// </summary>
		internal virtual void Initialize()
		{
			fBounds = new Rectangle();
			fDefaultWidth = Owner.TaskButtonWidth;
			fDefaultHeight = Owner.TaskButtonHeight;
			if (Owner.Preset == ObdelixTaskPanePreset.tpsXP)
				fDefaultHeight = 20;
			fBoundsOffsetWidth = Owner.TaskButtonOffset;
			fBoundsOffsetHeight = 0;
			fIntervalOffset = 1;
			fFloating = false;
			fState = ObdelixTaskPaneButtonState.isUp;
			if (Disabled())
				fState = ObdelixTaskPaneButtonState.isDisabled;
		}

		protected virtual void CreateParts()
		{
		}

		/// <summary>
		/// Disposes each child before clearing the list, so removed children also release their own
		/// subtrees.
		/// </summary>
		protected virtual void DeleteParts()
		{
			if (fParts != null)
			{
				for (int i = 0; i < fParts.Count; i++)
				{
					if (fParts[i] is ObdelixPanePart)
						(fParts[i] as ObdelixPanePart).Dispose();
				}
				fParts.Clear();
			}
		}

		protected virtual bool NeedRemove()
		{
			return false;
		}

		/// <summary>
		/// Lays out the children inside fBounds along the layout axis. Fixed children get their
		/// default length and floating children share what is left.
		/// </summary>
		protected virtual void UpdateBounds()
		{
			// Repeats the whole layout whenever a child asked to be removed through NeedRemove,
			// since its removal frees space for the others.
			bool isRepeat = true;
			ObdelixPanePart part_for_delete = null;
			while (isRepeat)
			{
				isRepeat = false;
				int sumWidth = 0;
				int countFloating = 0;
				int sumFloating = 0;

				ObdelixPanePart part = null;
				// Each pass finds the child with the smallest Priority (the first one on ties),
				// counts the floating children and totals the default widths of the non-floating
				// ones. If the total still exceeds Width, that child is disposed and the pass runs
				// again.
				while (true)
				{
					part = null;
					countFloating = 0;
					sumFloating = 0;
					foreach (ObdelixPanePart thePart in fParts)
					{
						if (part == null)
							part = thePart;
						else
						{
							if (thePart.Priority < part.Priority)
								part = thePart;
						}
						if (thePart.Floating)
							countFloating++;
						else
							sumFloating += thePart.DefaultWidth;
					}
					sumWidth = DefaultWidth;
					if ((sumWidth > Width) && (part != null))
					{
						fParts.Remove(part);
						if (part.Floating)
							countFloating--;
						part.Dispose();
						part = null;
					}

					if (!((sumWidth > Width) && (fParts.Count > 0)))
						break;
				}
				if (fParts.Count <= 0)
					return;

				// Space left for floating children. For example, a horizontal Width of 100, fixed
				// children of 30, margin 4 and three children with interval 1 leave 100 - 30 - 8 -
				// 2 = 60.
				int freeWidth = 0;
				if (Owner.PaneLayout == ObdelixPaneLayout.plVertical)
					freeWidth = Width - sumFloating - fBoundsOffsetHeight * 2 - fIntervalOffset * (fParts.Count - 1);
				else
					freeWidth = Width - sumFloating - fBoundsOffsetWidth * 2 - fIntervalOffset * (fParts.Count - 1);

				// Floating children get equal shares and the last one takes the remainder. For
				// example, 61 split between 2 gives 30, then 31.
				int floatingWidth = freeWidth;
				if (countFloating > 0)
					floatingWidth = freeWidth / countFloating;
				int startLeft = fBounds.Left + fBoundsOffsetWidth;
				int startTop = fBounds.Top + fBoundsOffsetHeight;
				foreach (ObdelixPanePart thePart in fParts)
				{
					int curWidth;
					int curHeight;
					thePart.GetDefaultSize(out curWidth, out curHeight);
					bool isFloating = thePart.Floating;

					Rectangle rect = new Rectangle();
					switch (Owner.PaneLayout)
					{
						case ObdelixPaneLayout.plVertical:
							{
								// Vertical layout swaps the axes: curWidth becomes the rectangle's
								// height and curHeight its width. A non-stretching child is
								// centred, so a bounds width of 30 and a height of 20 give X =
								// startLeft + 5.
								if (thePart.fStretching)
								{
									curHeight = fBounds.Width - fBoundsOffsetWidth * 2;
									rect.X = startLeft;
								}
								else
									rect.X = startLeft + (fBounds.Width - curHeight) / 2;
								rect.Y = startTop;
								rect.Width = curHeight;
								if (isFloating)
								{
									if (countFloating == 1)
										rect.Height = freeWidth;
									else
									{
										rect.Height = floatingWidth;
										freeWidth -= floatingWidth;
										countFloating--;
									}
								}
								else
									rect.Height = curWidth;
								// A zero-length child does not move the cursor, so no interval is
								// left for it.
								if (rect.Height > 0)
									startTop = rect.Bottom + fIntervalOffset;
								break;
							}
						case ObdelixPaneLayout.plHorizontal:
							{
								rect.X = startLeft;
								if (thePart.fStretching)
								{
									curHeight = fBounds.Height - fBoundsOffsetHeight * 2;
									rect.Y = startTop;
								}
								else
									rect.Y = startTop + (fBounds.Height - curHeight) / 2;
								rect.Height = curHeight;
								if (isFloating)
								{
									if (countFloating == 1)
										rect.Width = freeWidth;
									else
									{
										rect.Width = floatingWidth;
										freeWidth -= floatingWidth;
										countFloating--;
									}
								}
								else
									rect.Width = curWidth;
								if (rect.Width > 0)
									startLeft = rect.Right + fIntervalOffset;
								break;
							}
					}
					// A zero-width child or one that asks for removal is only noted here, because
					// removing from fParts inside the foreach would break the ArrayList
					// enumeration. A later match overwrites an earlier one.
					if ((rect.Width == 0) || (thePart.NeedRemove()))
					{
						if (thePart.NeedRemove())
							isRepeat = true;
						part_for_delete = thePart;
					}
					else
					{
						// A lone non-floating child in horizontal layout is moved to the right
						// edge. For example, Right 200, width 20 and margin 4 give X = 176 and
						// Width 20.
						if ((fParts.Count == 1) && !isFloating)
						{
							if (Owner.PaneLayout == ObdelixPaneLayout.plHorizontal)
							{
								rect.X = fBounds.Right - rect.Width - fBoundsOffsetWidth;
								rect.Width = fBounds.Right - fBoundsOffsetWidth - rect.Left;
							}
						}
						// Assigning Bounds makes the child rebuild and lay out its own subtree.
						thePart.Bounds = rect;
					}
				}
				if (part_for_delete != null)
				{
					fParts.Remove(part_for_delete);
					part_for_delete.Dispose();
					part_for_delete = null;
				}
			}
		}

		internal void SetBoundsOffset(int wOffset, int hOffset)
		{
			fBoundsOffsetWidth = wOffset;
			fBoundsOffsetHeight = hOffset;
		}

		/// <summary>
		/// Only passes the call down to the children. A part with no children leaves the region
		/// unchanged.
		/// </summary>
		internal virtual void UpdateRegion(Region ARegion, int X, int Y)
		{
			foreach (ObdelixPanePart part in fParts)
			{
				part.UpdateRegion(ARegion, X, Y);
			}
		}

		/// <summary>
		/// The type needs a public constructor taking (ObdelixContainerPane, ObdelixPanePart, int).
		/// The new part gets this part as its parent and goes to the end of the list.
		/// </summary>
		protected ObdelixPanePart AddPart(Type ClassPart, int Priority)
		{
			ConstructorInfo constructor = ClassPart.GetConstructor(new Type[] { typeof(ObdelixContainerPane), typeof(ObdelixPanePart), typeof(int) });
			ObdelixPanePart part = constructor.Invoke(new object[] { Owner, this, Priority }) as ObdelixPanePart;
			fParts.Add(part);
			return part;
		}

		/// <summary>
		/// Null is ignored. The part keeps whatever parent it was constructed with.
		/// </summary>
		protected void AddPart(ObdelixPanePart part)
		{
			if (part != null)
			{
				fParts.Add(part);
			}
		}

		/// <summary>
		/// Children paint in list order, so later ones draw over earlier ones.
		/// </summary>
		internal virtual void Paint(Graphics dc)
		{
			foreach (ObdelixPanePart part in fParts)
			{
				part.Paint(dc);
			}
		}

		internal void DrawFrame(Graphics dc, Color cl)
		{
			using (Pen pen = new Pen(cl))
			{
				// One pixel narrower and shorter because DrawRectangle's outline covers width + 1
				// pixels, which keeps the frame inside fBounds.
				Rectangle rect = new Rectangle(fBounds.Left, fBounds.Top, fBounds.Width - 1, fBounds.Height - 1);
				dc.DrawRectangle(pen, rect);
			}
		}
		
		public OBDELIXPanePartsCollection Parts
		{
			get
			{
				// Wrapper over fParts, created on first use and disposed in Dispose.
				if (partsCollection == null)
				{
					partsCollection = new OBDELIXPanePartsCollection(fParts);
				}
				return partsCollection;
			}
		}

		internal ObdelixContainerPane Owner
		{
			get
			{
				return fOwner;
			}
		}

		internal virtual Rectangle Bounds
		{
			get
			{
				return fBounds;
			}
			set
			{
				fBounds = value;
				// Every bounds change throws away the current children, along with any state they
				// held, and builds new ones.
				DeleteParts();
				CreateParts();
				UpdateBounds();
			}
		}

		internal virtual ObdelixTaskPaneButtonState State
		{
			get
			{
				return fState;
			}
			set
			{
				// Ignored after Dispose, when the state is unchanged, or while Disabled reports
				// true. Any accepted change asks the owner to repaint.
				if (!Disposed && fState != value && !Disabled())
				{
					fState = value;
					Owner.CanvasChanged();
				}
			}
		}

		internal int Priority
		{
			get
			{
				return fPriority;
			}
		}
				
		/// <summary>
		/// A part with children floats if any child floats. A part without children uses fFloating.
		/// </summary>
		internal bool Floating
		{
			get
			{
				bool retVal = fFloating;
				if(fParts.Count > 0)
				{
					retVal = false;
					foreach(ObdelixPanePart part in fParts)
					{
						if(part.Floating)
						{
							retVal = true;
							break;
						}
					}
				}
				return retVal;
			}
		}

		/// <summary>
		/// Extent along the layout axis: the height in vertical layout, the width in horizontal.
		/// Height gives the other axis.
		/// </summary>
		internal int Width
		{
			get
			{
				int result = 0;
				switch(Owner.PaneLayout)
				{
					case ObdelixPaneLayout.plVertical:
					{
						result = fBounds.Bottom - fBounds.Top;
						break;
					}
					case ObdelixPaneLayout.plHorizontal:
					{
						result = fBounds.Right - fBounds.Left;
						break;
					}
				}
				return result;
			}
		}
		
		internal int Height
		{
			get
			{
				int result = 0;
				switch(Owner.PaneLayout)
				{
					case ObdelixPaneLayout.plVertical:
					{
						result = fBounds.Right - fBounds.Left;
						break;
					}
					case ObdelixPaneLayout.plHorizontal:
					{
						result = fBounds.Bottom - fBounds.Top;
						break;
					}
				}
				return result;
			}
		}

		OBDELIXPanePartsCollection partsCollection = null;
		bool disposed = false;
		public ObdelixPanePart(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
		{
			fParts = new ArrayList();
			fOwner = AOwner;
			fParent = AParent;
			fPriority = APriority;
			// Initialize runs after this and may change the state to isDisabled.
			fState = ObdelixTaskPaneButtonState.isUp;
			Initialize();
			CreateParts();
		}
		
		/// <summary>
		/// Indicates whether the PanePart has been disposed
		/// </summary>
		public bool Disposed
		{
			get
			{
				return disposed;
			}
		}

		public void Dispose()
		{
			// Clears the owner's selection if it points here, so the owner is not left holding a
			// disposed part.
			if (fOwner != null)
			{
				if (fOwner.SelectedPart == this)
					fOwner.SelectedPart = null;
			}
			DeleteParts();
			if (fParts != null)
			{
				fParts.Clear();
				fParts = null;
			}
			if (partsCollection != null)
			{
				partsCollection.Dispose();
				partsCollection = null;
			}
			disposed = true;
		}

		internal virtual void DoMouseUp(object Sender, int Param, Point MousePt)
		{
			// A click fires only if the part is still pressed when the mouse is released, which
			// needs a DoMouseDown first.
			if (OnClickEv != null && fState == ObdelixTaskPaneButtonState.isPressed)
			{
				OnClickEv(this, new EventArgs());
			}
		}

		internal virtual void DoMouseDown(object Sender, int Param, Point MousePt)
		{
			State = ObdelixTaskPaneButtonState.isPressed;
		}

		internal virtual void DoMouseHover(object Sender, int Param, Point MousePt)
		{
			State = ObdelixTaskPaneButtonState.isFocused;
		}

		internal virtual void DoMouseDblClick(object Sender, int Param, Point MousePt)
		{
			if (OnDblClickEv != null)
			{
				OnDblClickEv(this, new EventArgs());
			}
		}

		private EventHandler OnClickEv;
		public event EventHandler OnClick
		{
			// Synchronized add and remove take a lock on the instance.
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				OnClickEv += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove 
			{
				OnClickEv -= value;
			}
		}

		private EventHandler OnDblClickEv;
		public event EventHandler OnDblClick
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				OnDblClickEv += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove 
			{
				OnDblClickEv -= value;
			}
		}
	}
}
