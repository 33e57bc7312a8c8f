/// <summary>
/// Handler signature that receives a Reg_Type value and an int result.
/// </summary>
public delegate void RegistResult(Reg_Type regType, int result);
