/*
 * Declares CompartilhadoPecasFaturamentoModel with no members, so its instances carry no data.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class CompartilhadoPecasFaturamentoModel
    {
    }
}
