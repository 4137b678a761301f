using UnityEngine;

// 该脚本是为了方便在编辑器下美术从该文件生成切图，切换皮肤图片时，应该自动销毁
public class SkinIconExport : MonoBehaviour
{
    
}
