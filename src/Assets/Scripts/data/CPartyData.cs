/// <summary>
/// Sprite and placement fields shared by most data types. With no update override, none of them is
/// read from the section by this class.
/// </summary>
public class CPartyData : CData
{
    public string texName;              /* damage          texture                                 Ресурс текстуры спрайтов                                */
    public string spriteName;           /* damage          sprite_name                             Наименование объекта                            */

    public bool blockX;                 /* damage          block_x         false                   !< Блокирование передвижения по горизонтали            */
    public float positeX;               /* damage          x               0.0f                    !< Смещение по горизонтали                            */

    public bool blockY;                 /* damage          block_y         false                   !< Блокирование передвижения по вертикали                 */
    public float positeY;               /* damage          y               0.0f                    !< Смещение по вертикали                              */

    public CPartyData()
    {
    }
}
