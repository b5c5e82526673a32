/// <summary>
/// Called by an enemy animation when it reaches its point (a hit, an attack, the end of dying).
/// </summary>
public delegate void EnemyAnimationCallback();
