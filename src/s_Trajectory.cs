/*
 * Places a row of path elements at the start block and shows two elements for each block strictly
 * between A and B along X.
 */
using UnityEngine;

public class s_Trajectory : MonoBehaviour {

    public GameObject[] elements;

    public void SetPath(TPoint iA, TPoint iB) {
        s_Level sLev = s_Level.GetInstance();

        if (sLev.BlockCreatedAndVisible(iA.X, iA.Y) && sLev.BlockCreatedAndVisible(iB.X, iB.Y)) {
            transform.position = sLev.Map[iA.X, iA.Y].transform.position;

            // Only the X distance counts. X 1 to X 4 gives (3 - 1) * 2 = 4 elements, while
            // adjacent or equal X gives zero or less and hides them all.
            int elementsVisibleCount = (Mathf.Abs(iA.X - iB.X) - 1) * 2;
            int llen = elements.Length;

            for (int i = 0; i < llen; i++) {
                elements[i].SetActive(i < elementsVisibleCount);
            }
        }
    }
}
