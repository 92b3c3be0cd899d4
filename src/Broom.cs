/// <summary>
/// Broom weapon that adds nothing beyond the base Weapon setup.
/// </summary>
public class Broom : Weapon {}
