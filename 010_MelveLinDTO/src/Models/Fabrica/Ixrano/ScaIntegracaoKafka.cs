/*
 * Extends the base parameter record with the ORGANIZACAO_ID_DD column, which the Column attribute
 * maps to OrganizacaoIdDd.
 */
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaIntegracaoKafka : ScaParametroBaseModel
    {
        [Column("ORGANIZACAO_ID_DD")]
        public string OrganizacaoIdDd { get; set; }
    }
}
