/*
 * Three values mapped to the MAODEOBRA, MODELO_SERVICO and SERVICO columns. Validation allows at
 * most 15 and 7 characters for the strings and keeps Servico within 0–9999999, so 10000000 is
 * rejected.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico
{
    public class OficinaCadastroServicoAlertaModel
    {
        [MaxLength(15)]
        [Column("MAODEOBRA")]
        public string Maodeobra { get; set; }

        [MaxLength(7)]
        [Column("MODELO_SERVICO")]
        public string ModeloServico { get; set; }

        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("SERVICO")]
        public int Servico { get; set; }
    }
}
