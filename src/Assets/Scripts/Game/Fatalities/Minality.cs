/*
 * Runs a mine fatality. Start moves this object to (0, -1), takes every child as a hidden mine and
 * slows the game to 0.3 for one second. It also pushes the left hand toward the world origin.
 * ShowRandomMine reveals random batches until none are left. Child MinalityMine scripts raise
 * explosedMines as they blow up, and the setter breaks the ragdoll apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Minality : MonoBehaviour
{
    private int m_explosedMines;

    public int explosedMines
    {
        get { return m_explosedMines; }
        set { 
            m_explosedMines = value;

            // The check runs on every set, so BreakApart is called on the sixth explosion and
            // again on each one after it.
            if (m_explosedMines > 5)
            {
                GameObject.Find("ragdoll").GetComponent<Ragdoll>().BreakApart();
            }
        }
    }

    List<GameObject> m_arrMines = new List<GameObject>();

    void Start()
    {
        transform.position = new Vector2(0f, -1f);

        for (int i = 0; i < transform.childCount; i++)
        {
            m_arrMines.Add(transform.GetChild(i).gameObject);
            transform.GetChild(i).gameObject.SetActive(false);
        }

        StartCoroutine(ShowRandomMine());
        StartCoroutine(ResetTime());

        Game.instance.SetSpeed(0.3f);

        var part = GameObject.Find("Game").GetComponent<Game>().GetRagdoll().GetPartByType(7 /* LEFT HAND */);
        // Direction from the hand to the origin, normalized so the impulse has length 2 whatever
        // the distance.
        Vector2 vector = Vector2.zero - part.rigidbody.position;
        vector.Normalize();
        part.SetImpuls(vector * 2f);

        FatalitySound.PlayFatalitySound(FatalitySoundType.GRAVITALITY_SHOW, null, 1, true, 1);
    }

    System.Collections.IEnumerator ShowRandomMine()
    {
        // Waiting a frame spreads the batches out, one batch per frame.
        yield return null;

        // The int overload gives 3 to 9, clamped to the mines that remain. For example, 12 mines
        // could go 5, then 7 (7 left, drawn 8, clamped), then done.
        int countMine = Random.Range(3, 10);

        if (countMine > m_arrMines.Count)
        {
            countMine = m_arrMines.Count;
        }

        for (int i = 0; i < countMine; i++)
        {
            int index = Random.Range(0, m_arrMines.Count);
            m_arrMines[index].SetActive(true);
            // Removing the mine ensures it cannot be picked twice, and the list empties so the
            // recursion stops.
            m_arrMines.RemoveAt(index);
        }

        if (m_arrMines.Count > 0)
        {
            StartCoroutine(ShowRandomMine());
        }
    }

    System.Collections.IEnumerator ResetTime()
    {
        yield return new WaitForSeconds(1f);
        Game.instance.SetSpeed(1f);
        FatalityName.instance.PlayFatalityName(0);
    }
}
