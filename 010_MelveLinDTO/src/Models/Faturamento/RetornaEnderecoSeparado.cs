/*
 * Shapes for a customer address split into parts. RetornaEnderecoSeparado holds the parts.
 * EnderecoNF adds NroEndereco, and EnderecoTipoVia adds DesTipoVia and InscricaoEstadual on top of
 * that. RetornoEndereco adds the same three plus CodMunicipio directly on the base.
 * SelRegistroBuscaEnderecoRequest carries the keys and the Selecionados text of an address search.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class RetornaEnderecoSeparado
    {
        public int Cliente { get; set; }
        public string TipoVia { get; set; }
        public string Logradouro { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Municipio { get; set; }
        public string Uf { get; set; }
        /// <summary>
        /// Cep is an int, so it holds digits only, with no hyphen and no leading zero.
        /// </summary>
        public int Cep { get; set; }
    }

    public class EnderecoNF : RetornaEnderecoSeparado
    {
        public int? NroEndereco { get; set; }
    }

    public class EnderecoTipoVia : EnderecoNF
    {
        public string DesTipoVia { get; set; }
        public string InscricaoEstadual { get; set; }
    }

    public class Municipio
    {
        public int CodMunicipio { get; set; }
    }

    /// <summary>
    /// Declares NroEndereco, DesTipoVia and InscricaoEstadual itself instead of deriving from
    /// EnderecoTipoVia, so it cannot be passed where an EnderecoNF is expected.
    /// </summary>
    public class RetornoEndereco : RetornaEnderecoSeparado
    {
        public int? NroEndereco { get; set; }
        public string DesTipoVia { get; set; }
        public int? CodMunicipio { get; set; }
        public string InscricaoEstadual { get; set; }
    }

    public class SelRegistroBuscaEnderecoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public int Contato { get; set; }
        public string Selecionados { get; set; }
    }
}
