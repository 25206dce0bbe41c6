/*
 * Drives one conveyor slot's item image and pulley image, which are hidden, shown and tinted
 * together.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomConveyorItemController : MonoBehaviour
{
    [Header("Item Image")]
    public Image _itemImage;
    public Image _poleaImage;
    int _roomIndex;

    public RoomConveyorItemController()
    {
        
    }


    public void SetRoomIndex(int newRoomIndex)
    {
        _roomIndex = newRoomIndex;
    }
    
    /// <summary>
    /// SetNativeSize resizes the item image to the new sprite's pixel size, so sprites of different
    /// sizes are not stretched.
    /// </summary>
    public void SetItemImage(Sprite newItemImage)
    {
        this._itemImage.sprite = newItemImage;
        this._itemImage.SetNativeSize();
    }

    public void SetPulley()
    {
        this._poleaImage.sprite = ImageBank.Instance.GetProductPulley();
    }

    public void SetEnabled(bool enabled)
    {
        this._itemImage.enabled = this._poleaImage.enabled = enabled;
    }
    
    public void TurnOnLight()
    {
        _poleaImage.color = _itemImage.color = Color.white;
    }

    public void TurnOffLight()
    {
        _poleaImage.color = _itemImage.color = Renmera_script.COLOR_ROOM_INACTIVE;
    }
}
