/*
 * Sizes the cells of a grid layout group as squares that fit all children inside the rect, for
 * either a fixed column count or a fixed row count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

/// <summary>
/// Grid layout group that supports automatically layout the child content
/// </summary>
[AddComponentMenu("Layout/Auto Grid Layout Group", 152)]
[ExecuteInEditMode]
public class AutoGridLayout : GridLayoutGroup
{
    [SerializeField]
    private bool m_IsColumn = false;

    [SerializeField]
    private int m_Column = 1;
    
    
    [SerializeField]
    private int m_Row = 1;
    

    
    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();

        float columnOut = -1.0f;
        float rowOut = -1.0f;
        
        if(m_IsColumn)
        {
            columnOut = m_Column;
            if(columnOut <= 0.0f) columnOut = 1.0f;
            // Example: 10 children with m_Column 3 give ceil(10 / 3.0) = 4 rows. The division is
            // in floats because columnOut is a float.
            rowOut = Mathf.CeilToInt(transform.childCount / columnOut);
        }
        else
        {
            rowOut = m_Row;
            if(rowOut <= 0.0f) rowOut = 1.0f;
            columnOut = Mathf.CeilToInt(transform.childCount / rowOut);
        }
        

        float height = rectTransform.rect.height - ((rowOut - 1.0f) * spacing.y) - (padding.top + padding.bottom);
        float width = rectTransform.rect.width - ((columnOut - 1.0f) * spacing.x) - (padding.right + padding.left);

        float cellw = width / columnOut;
        float cellh = height / rowOut;
        // These two lines set both sides to the smaller one, keeping the cells square.
        if(cellw > cellh) cellw = cellh;
        if(cellh > cellw) cellh = cellw;

        cellSize = new Vector2(cellw, cellh);

    }

}
