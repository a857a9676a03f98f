namespace MIVONEX.RT.API.Document
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Represents a list of alternative values found by OCR of processes in a field.
    /// </summary>
    public class MIVONEXAlternatives : List<MIVONEXAlternative>
    {
        /// <summary>
        /// The parent field
        /// </summary>
        private MIVONEXField _ownerField;

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXAlternatives"/> class.
        /// </summary>
        public MIVONEXAlternatives()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXAlternatives"/> class with a specified owner field.
        /// </summary>
        /// <param name="ownerField">The field that will own this collection of <see cref="MIVONEXAlternative"/> objects.</param>
        internal MIVONEXAlternatives(MIVONEXField ownerField)
            : base()
        {
            // The parameterless constructor leaves the owner null. Add, Insert, Remove, RemoveAt
            // and the indexer setter all call into the owner, so it must be set before any of them
            // is used.
            _ownerField = ownerField;
        }

        /// <summary>
        /// Gets or sets the owner by comparing a <see cref="MIVONEXField"/> object to this <see cref="MIVONEXAlternative"/> object.
        /// </summary>
        /// <value>The owner.</value>
        internal MIVONEXField OwnerField
        {
            get
            {
                return _ownerField;
            }

            set
            {
                _ownerField = value;
            }
        }

        /// <summary>
        /// Adds an <see cref="MIVONEXAlternative"/> object to the end of the <see cref="MIVONEXAlternative"/> collection.
        /// This method also adds tracking service to notify this <see cref="MIVONEXAlternative"/> collection on changes made to a field alternative.
        /// </summary>
        /// <param name="item">The item to be added to the end of the list.</param>
        /// <remarks>
        /// The value of the property is set to ItemAdded (See <see cref="MIVONEXAlternative.ModificationType"/>) for the collection.
        /// All subscription of the event, ModificationEvent will be notified that there is anew item added to the document. (See <see cref="Model.ModelObject.NotifyModification"/>).
        /// </remarks>
        public new void Add(MIVONEXAlternative item)
        {
            // Add hides List.Add rather than overriding it. Calls made through a
            // List<MIVONEXAlternative> or IList reference reach the base method and skip owner
            // notification. Null is rejected before the owner is told anything.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The owner is notified before the item is stored. If the notification throws, the
            // list stays unchanged.
            _ownerField.OnAlternativeItemAdded(item);

            base.Add(item);
        }

        /// <summary>
        /// Removes the first occurrence of an <see cref="MIVONEXAlternative"/> object from the <see cref="MIVONEXAlternative"/> collection.
        /// This method also removes the tracking service to notify this <see cref="MIVONEXAlternative"/> collection on changes made to a field alternative.
        /// </summary>
        /// <param name="item">The <see cref="MIVONEXAlternative"/> object to remove from the alternative collection.</param>
        /// <returns>
        /// true if item was successfully removed from the <see cref="MIVONEXFieldCollection"/>; otherwise, false. This method also returns false if item is not found in the original collection.
        /// </returns>
        /// <remarks>
        /// The value of the property is set to ItemDeleted (See <see cref="MIVONEXAlternative.ModificationType"/>)  for the collection.
        /// All subscription of the event, ModificationEvent will be notified that a new item added to the document. (See <see cref="Model.ModelObject.NotifyModification"/>).
        /// </remarks>
        public new bool Remove(MIVONEXAlternative item)
        {
            // The owner is told only when an item was actually removed. Removing a missing item,
            // or null, raises no notification and returns false.
            if (base.Remove(item))
            {
                _ownerField.OnAlternativeItemDeleted(item);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inserts an <see cref="MIVONEXAlternative"/> object into the <see cref="MIVONEXFieldCollection"/> at the specified index.
        /// This method also adds tracking service to notify this <see cref="MIVONEXAlternative"/> collection on changes made to a field alternative.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The <see cref="MIVONEXAlternative"/> object to insert.</param>
        /// <exception cref="ArgumentNullException"> The methods <see cref="Add"/> or <see cref="Insert"/> in which the <see cref="MIVONEXAlternative"/> object to be added is empty</exception>
        /// <remarks>
        /// The value of the property is set to ItemAdded (See <see cref="MIVONEXAlternative.ModificationType"/>) for the collection.
        /// All subscription of the event, ModificationEvent will be notified that a new item added to the document. (See <see cref="Model.ModelObject.NotifyModification"/>).
        /// </remarks>
        public new void Insert(int index, MIVONEXAlternative item)
        {
            // Same rule as Add: null is rejected, then the owner is notified, then the item is
            // stored.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            _ownerField.OnAlternativeItemAdded(item);

            // An out-of-range index throws here, after the owner has already been notified of the
            // addition.
            base.Insert(index, item);
        }

        /// <summary>
        /// Removes an <see cref="MIVONEXAlternative"/> object at the specified index from the <see cref="MIVONEXFieldCollection"/>.
        /// This method also removes the tracking service to notify this <see cref="MIVONEXAlternative"/> collection on changes made to a field alternative.
        /// </summary>
        /// <param name="index">The zero-based index of the <see cref="MIVONEXAlternative"/> object to remove.</param>
        /// <exception cref="ArgumentOutOfRangeException">Index is less than 0.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Index is equal to or greater than MIVONEXFieldCollection.Count</exception>
        /// <remarks>
        /// The value of the property is set to ItemDeleted (See <see cref="MIVONEXAlternative.ModificationType"/>)  for the collection.
        /// All subscription of the event, ModificationEvent will be notified that a new item added to the document. (See <see cref="Model.ModelObject.NotifyModification"/>).
        /// </remarks>
        public new void RemoveAt(int index)
        {
            // The index is checked up front so that an invalid index fails before anything is
            // read, removed or reported. For example, with Count 3, valid indexes are 0 to 2.
            if (index < 0 || index >= this.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // The item is captured before removal so the owner can be told which alternative left.
            MIVONEXAlternative removed = this[index];

            base.RemoveAt(index);

            // Unlike Add and Insert, removal is reported after the list has changed.
            _ownerField.OnAlternativeItemDeleted(removed);
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <returns>The <see cref="MIVONEXAlternative"/> at the specified index.</returns>
        /// <exception cref="ArgumentNullException"> If the given <see cref="MIVONEXAlternative"/> value is empty</exception>
        /// <remarks>
        /// Adds or removes a tracking service to notify this <see cref="MIVONEXAlternative"/> collection on changes made to a field alternative.
        /// The value of the property is set to ItemDeleted and ItemAdded (See <see cref="MIVONEXAlternative.ModificationType"/>) for the collection.
        /// All subscription of the event, ModificationEvent will be notified that a new item added to the document. (See <see cref="Model.ModelObject.NotifyModification"/>).
        /// </remarks>
        public new MIVONEXAlternative this[int index]
        {
            get
            {
                return base[index];
            }

            set 
            {
                // Reading the old slot first makes an out-of-range index throw before the null
                // check and before any notification.
                MIVONEXAlternative oldValue = base[index];
                MIVONEXAlternative alternative = value;
                if (alternative == null)
                {
                    throw new ArgumentNullException("value");
                }

                // The old item is reported deleted before the new one is reported added, and both
                // happen before the slot is overwritten.
                _ownerField.OnAlternativeItemDeleted(oldValue);
                _ownerField.OnAlternativeItemAdded(alternative);

                base[index] = alternative;
            }
        }
    }
}
