/*
 * Hides lock objects one by one in array order, using the count of hidden locks as the next index;
 * Reset shows all and restarts.
 */
using UnityEngine;

public class LocksScreen : MonoBehaviour
{
    [SerializeField] private GameObject[] _locks;
    private int _unlockedLocksCount;
    public void RemoveNextLock()
    {
        RemoveLock(_unlockedLocksCount);
    }

    private void RemoveLock(int index)
    {
        _locks[index].SetActive(false);
        _unlockedLocksCount++;
    }
    public void Reset()
    {
        for (int i = 0; i < _locks.Length; i++)
        {
            _locks[i].SetActive(true);
        }
        _unlockedLocksCount = 0;
    }

}
