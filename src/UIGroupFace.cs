/*
 * Builds a label text once in Awake, listing a formatted link for every face ID from m_minFaceID
 * to m_maxFaceID in rows of m_columnCount. IDs without a table row are skipped, and a separator
 * string is appended after each complete row.
 */
using UnityEngine;


using Game;
using App.Net;
using App.Codecs;
using App.PetPlacement;
using StringResources;

[AddComponentMenu("Scripts/GUI/Group/UIGroupFace")]
public class UIGroupFace : MonoBehaviour 
{
    public UILabel m_faceContent;
    public Rung m_faceType = Rung.f;
    public int m_minFaceID = 1;
    public int m_maxFaceID = 20;
    public int m_columnCount = 5;

    void Awake()
	{
        string content = string.Empty;

        // Rows are rounded up. IDs 1..20 with 5 columns give 4 rows, and IDs 1..22 give 5.
        int faceCount = m_maxFaceID - m_minFaceID + 1;
        int maxRow = faceCount / m_columnCount;
        if ((faceCount % m_columnCount) > 0)
        {
            ++maxRow;
        }

        for (int row = 0; row < maxRow; ++row)
        {
            for (int column = 0; column < m_columnCount; ++column)
            {
                ushort faceID = (ushort)(row * m_columnCount + column + m_minFaceID);
                IconAnimRow facePrefab = Singleton<TableLoader>.Instance.GetRow<IconAnimRow>(faceID);

                if (null != facePrefab)
                {
                    content += Singleton<LinkTextFormatter>.Instance.FormatLink(m_faceType, string.Format(StringTable.gb(), 
                                                                    '/', faceID), facePrefab.a, string.Empty);
                }

                // Reaching the last ID assigns the text and returns at once, so the final row gets
                // no trailing separator even when it is full.
                if (faceID == m_maxFaceID)
                {
                    m_faceContent.text = content;
                    return;
                }
            }

            content += StringTable.GetString33();
        }

        m_faceContent.text = string.Empty;
    }
}
