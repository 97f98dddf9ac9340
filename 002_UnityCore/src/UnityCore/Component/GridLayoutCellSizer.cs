using UnityEngine;
using UnityEngine.UI;

namespace UnityCore.Component
{
    // This allows us to dynamically 'fit' a GridLayoutGroup to a constrained axis,
    // either `FixedColumnCount` or `FixedRowCount`. The cell's length is auto-sized
    // along the other axis to fill the available space.
    //
    // Note that this will attempt to fill the column/row space while accommodating
    // padding, spacing, and other settings properly. If the constrained axis does
    // not have room for the constraintCount at the cell's default size, it will
    // distribute space such that each cell is the same size, ignoring the default.
    public class GridLayoutCellSizer : UnityCoreBehaviour
    {
        [SerializeField] private GridLayoutGroup gridLayoutGroup = null;
        [SerializeField] private RectTransform rectTransform = null;

        /// <summary>
        /// Unity calls this whenever the rect size changes, so cells are refitted on every resize.
        /// Grids in other constraint modes are left untouched.
        /// </summary>
        private void OnRectTransformDimensionsChange()
        {
            if (GridLayoutGroup.Constraint.FixedColumnCount
                == gridLayoutGroup.constraint)
            {
                // Only the constrained axis is recomputed; the other axis keeps its authored
                // length.
                gridLayoutGroup.cellSize = new Vector2(
                    CalculateCellWidth(),
                    gridLayoutGroup.cellSize.y);
            }
            else if (GridLayoutGroup.Constraint.FixedRowCount
                == gridLayoutGroup.constraint)
            {
                gridLayoutGroup.cellSize = new Vector2(
                    gridLayoutGroup.cellSize.x,
                    CalculateCellHeight());
            }
        }

        /// <summary>
        /// Calculates the cell width to fit a FixedColumnCount grid as
        /// close to the current width as possible.
        /// </summary>
        private float CalculateCellWidth()
        {
            return CalculateCellSize(
                gridLayoutGroup.cellSize.x,
                gridLayoutGroup.spacing.x,
                gridLayoutGroup.padding.horizontal,
                rectTransform.rect.width);
        }

        /// <summary>
        /// Calculates the cell height to fit a FixedRowCount grid as
        /// close to the current height as possible.
        /// </summary>
        private float CalculateCellHeight()
        {
            return CalculateCellSize(
                gridLayoutGroup.cellSize.y,
                gridLayoutGroup.spacing.y,
                gridLayoutGroup.padding.vertical,
                rectTransform.rect.height);
        }

        /// <summary>
        /// Calculates the cell size for the given constrained axis.
        /// </summary>
        /// <param name="currentSize">
        /// current cell size along constrained axis
        /// </param>
        /// <param name="spacing">cell spacing along constrained axis</param>
        /// <param name="padding">grid padding along constrained axis</param>
        /// <param name="containerSize">current container size/width</param>
        /// <returns>
        /// The new recalculated cell size for the given constrained axis.
        /// </returns>
        private float CalculateCellSize(
            float currentSize,
            float spacing,
            float padding,
            float containerSize)
        {
            // Copy the current size in a variable we can assign.
            float calculatedSize = currentSize;
            // Every cell gets the same size: the container minus padding and inter-cell spacing,
            // divided by the count.
            int constraintCount = gridLayoutGroup.constraintCount;

            // Calculate the total inter-cell spacing.
            float cellSpacing = spacing * (constraintCount - 1);

            // A valid calculation will make all the cells fit exactly
            // within the container size.
            float calculatedTotalSize =
                (calculatedSize * constraintCount) + cellSpacing + padding;

            // If the current size cannot fit within the container, fallback
            // to equally calculated cell sizes.
            if (calculatedTotalSize != containerSize)
            {
                // Any mismatch, too small or too large, triggers this, so cells always stretch or
                // shrink to fill the container exactly. Example: container 500, padding 20,
                // spacing 10, three columns gives (500 - 20 - 20) / 3 = 153.33 per cell. If
                // padding and spacing exceed the container, the result is negative.
                calculatedSize =
                    (containerSize - cellSpacing - padding) / constraintCount;
            }

            // Simply return the currentSize if it can fit in the container
            // size already, or otherwise return our recalculated size.
            return calculatedSize;
        }
    }
}
