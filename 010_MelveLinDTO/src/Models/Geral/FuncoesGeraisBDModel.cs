/*
 * Empty class with no members. Instances carry no data.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class FuncoesGeraisBDModel
    {
    }
}
