/*
 * Plain settable properties for one GerProjetos record with no behaviour of their own;
 * GerProjetosUpdateModel builds on it.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Geral
{
    public class GerProjetosModel
    {
        public string Issue { get; set; }
        public string Projeto { get; set; }
        public string Descricao { get; set; }
        public string Marca { get; set; }
        /// <summary>
        /// Only TipoMarca is nullable; Tipo, Ativo and Situacao default to '\0' when unset.
        /// </summary>
        public char? TipoMarca { get; set; }
        public char Tipo { get; set; }
        public char Ativo { get; set; }
        public char Situacao { get; set; }
        public string EmpresaRevenda { get; set; }
        public string Usuario { get; set; }
    }
}
