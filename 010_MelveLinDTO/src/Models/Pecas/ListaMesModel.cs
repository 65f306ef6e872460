/*
 * Empty class with no members; instances carry no data.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ListaMesModel
    {
    }
}
