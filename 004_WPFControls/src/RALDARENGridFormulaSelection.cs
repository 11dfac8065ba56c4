/*
 * Formula-range outline: an empty Control plus a selection view model that is active only while a
 * formula range is being chosen, the caret is on a range parameter, and the parent's
 * FormulaSelection is non-empty.
 */
using System.Windows.Controls;
using System.Windows;

namespace WPFControls {
    public class RALDARENGridFormulaSelection : Control {
    }

    public class RALDARENGridFormulaSelectionViewModel : RALDARENGridSelectionViewModel {

        public override bool IsActive {
            get {
                return Parent.ChoosingFormulaRange && Parent.CaretOverRangeParam
                    && Parent.FormulaSelection.EndRow >= Parent.FormulaSelection.StartRow && Parent.FormulaSelection.EndColumn >= Parent.FormulaSelection.StartColumn; // don't show outlines if nothing's selected
            }
        }
    }
}
