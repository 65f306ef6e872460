/*
 * Filter for a Ttr lookup by service, model and catalog fields. Its numeric types differ:
 * UnidadeTempo is a decimal and ValServicoUnitario is a double.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina
{
    public class ConsultaTtrModel
    {
        /// <summary>
        /// Only Empresa carries Required, and a non-nullable int passes that check even when it is
        /// 0.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Tipo { get; set; }
        public string MaoDeObra { get; set; }
        public string ModeloServico { get; set; }
        public decimal UnidadeTempo { get; set; }
        public int AnoModelo { get; set; }
        public double ValServicoUnitario { get; set; }
        public int CodServGm { get; set; }
        public string DesMaoDeObra { get; set; }
        public string DesResumida { get; set; }
        public string TipoRequisicao { get; set; }
        public string CodServRENNOTIA { get; set; }
        public string Livro { get; set; }

        /// <summary>
        /// Capitulo fails validation once it exceeds 50 characters, so a 51-character value is
        /// rejected; null passes because MaxLength ignores null.
        /// </summary>
        [MaxLength(50)]
        public string Capitulo { get; set; }
        public string Grupo { get; set; }
        public int NroOperacao { get; set; }
        public string Linha { get; set; }
        public string Modelo { get; set; }
        public string Familia { get; set; }
    }
}
