/*
 * Keeps a filterable, selectable list of wrapped entities. ModelCollection is the full set,
 * SearchTerm filters it into ResultView, and SelectionState acts as a select-all value. Setting
 * either the model or the search term rebuilds ResultView, and selection changes on the wrappers
 * raise SelectionState notifications. Subscribers to OnResultViewChanged receive the current
 * ResultView whenever a selection is reported, either through the command or the SelectionState
 * setter.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommonUI.Models;
using Microsoft.Practices.Prism.Commands;

namespace Renrelor.ViewModels
{
    public class EntitySelectionViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised only by ReportSelectionChanged. It passes the filtered ResultView, not the full
        /// ModelCollection.
        /// </summary>
        public event ResultViewChanged OnResultViewChanged;
        public delegate void ResultViewChanged(ObservableCollection<EntityWrapper> resultView);

        private ObservableCollection<EntityWrapper> _modelCollection;
        private ObservableCollection<EntityWrapper> _resultView;
        private String _searchTerm;

        public ICommand SelectAllCommand { get; set; }
        public ICommand ClearSelectionCommand { get; set; }
        public DelegateCommand ReportSelectionChangedCommand { get; set; }

        public EntitySelectionViewModel()
        {
            SelectAllCommand = new DelegateCommand(SelectAllEntities);
            ClearSelectionCommand = new DelegateCommand(ClearSelection);
            ReportSelectionChangedCommand = new DelegateCommand(ReportSelectionChanged);
        }

        #region Properties

        public ObservableCollection<EntityWrapper> ModelCollection
        {
            get { return _modelCollection; }
            set
            {
                // The old value is kept so that setting the same instance again adds no second
                // handler to its wrappers.
                ObservableCollection<EntityWrapper> oldValue = _modelCollection;

                _modelCollection = value;
                OnPropertyChanged("ModelCollection");
                RefreshResultView();

                // Setting null leaves ResultView holding the previous results, because
                // RefreshResultView skips a null model.
                if (_modelCollection != null && _modelCollection != oldValue)
                {
                    OnPropertyChanged("SelectionState");

                    foreach (var entityWrapper in value)
                        entityWrapper.PropertyChanged += (sender, args) =>
                        {
                            if (args.PropertyName == "IsSelected")
                                OnPropertyChanged("SelectionState");
                        };
                }
            }
        }
        /// <summary>
        /// The getter returns only true or false, never null. A null model reads false, and an
        /// empty model reads true, because All is true on an empty sequence.
        /// </summary>
        public Boolean? SelectionState
        {
            get
            {
                if (ModelCollection == null) return false;
                return ModelCollection.All(ew => ew.IsSelected);
            }
            set
            {
                // A null value from the binding is treated as a clear. Select and clear act on the
                // whole ModelCollection, not just the filtered ResultView, and subscribers are
                // then told.
                if (value == null) value = false;
                if (value.Value) SelectAllEntities();
                else ClearSelection();

                ReportSelectionChanged();
            }
        }
        public String SearchTerm
        {
            get { return _searchTerm; }
            set
            {
                _searchTerm = value;
                OnPropertyChanged("SearchTerm");
                RefreshResultView();
            }
        }
        public ObservableCollection<EntityWrapper> ResultView
        {
            get { return _resultView; }
            private set
            {
                _resultView = value;
                OnPropertyChanged("ResultView");
            }
        }

        #endregion

        private void ReportSelectionChanged()
        {
            // _resultView is null until ModelCollection is first set to a non-null value, so
            // subscribers can receive null.
            if (OnResultViewChanged != null)
                OnResultViewChanged(_resultView);
        }
        private void SelectAllEntities()
        {
            if (ModelCollection == null) return;
            foreach (EntityWrapper ew in ModelCollection)
                ew.IsSelected = true;
        }
        private void ClearSelection()
        {
            if (ModelCollection == null) return;
            foreach (EntityWrapper ew in ModelCollection)
                ew.IsSelected = false;
        }
        /// <summary>
        /// Matching is case-insensitive because both strings are lowered; for example, "Core"
        /// matches "core-switch". A null or empty term shows every wrapper. Each call builds a new
        /// collection around the same wrapper instances, so selections carry across filters.
        /// </summary>
        private void RefreshResultView()
        {
            if (ModelCollection != null)
            {
                if (String.IsNullOrEmpty(_searchTerm))
                    ResultView = new ObservableCollection<EntityWrapper>(ModelCollection);
                else
                    ResultView = new ObservableCollection<EntityWrapper>(ModelCollection.Where(ew => ew.DisplayName.ToLower().Contains(_searchTerm.ToLower())));
            }
        }
    }
}
