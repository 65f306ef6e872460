/*
 * Holds three small shapes: a Variavel and Significado text pair set through its constructor, a
 * one-string Arquivo holder, and a selection request that adds MultiplaEscolha and Empresa to the
 * members of BuscaSelRegistro.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class TipoVariaveis
    {
        public TipoVariaveis(string Variavel, string Significado)
        {
            this.Variavel = Variavel;
            this.Significado = Significado;
        }
        public string Variavel { get; set; }
        public string Significado { get; set; }
    }

    public class Arquivo
    {
        public string Reposta { get; set; }
    }
    public class GerDocumentoSelRegistro : MelveLin.Utils.CNPComponentes.BuscaSelRegistro
    {
        /// <summary>
        /// Required on a non-nullable bool passes for both true and false.
        /// </summary>
        [Required]
        public bool MultiplaEscolha { get; set; }

        [Required]
        public int Empresa { get; set; }
    }
}
