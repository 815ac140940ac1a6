/// @ingroup class_core_crypt
public enum E_CRYPT
{
	/// <summary>
	/// With no explicit values, these members are numbered 0 (AES_256) through 7 (RC6_10).
	/// </summary>
	AES_256,
	AES_128,
	RC2,
	DES,
	COPY,
	XOR,
	RC6,
	RC6_10
}
