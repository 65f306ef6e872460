/*
 * Generic code and description pair, both strings, with no validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class TipoGenericoModel
    {
            public string Codigo { get; set; }
            public string Descricao { get; set; }
            
    }
}
