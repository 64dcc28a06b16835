/*
 * Pause behaviour gated by the child count of _spawnedEnemies: at least the threshold, or fewer
 * than it with _reverse. With threshold 3 and three children, only the normal mode passes.
 */
using UnityEngine;

public class EnoughEnemiesPauseBehaviour : PauseBehaviour {

    public GameObject _spawnedEnemies;
    public bool _reverse;
    public int _numberOfEnemiesBeforeExecute;
   
    public override bool CanExecute() {
        return base.CanExecute() && IsThereEnoughEnemies();
    }

    private bool IsThereEnoughEnemies() {
        return _reverse ? _spawnedEnemies.transform.childCount < _numberOfEnemiesBeforeExecute : _spawnedEnemies.transform.childCount >= _numberOfEnemiesBeforeExecute;
    }

    public void SetNumberOfEnemies(int numberOfEnemies) {
        _numberOfEnemiesBeforeExecute = numberOfEnemies;
    }
}
