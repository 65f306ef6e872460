using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{

    /// <summary>
    /// Classe responsável por representar um VeiPropostaVeiculo.
    /// </summary>
    public class VeiPropostaVeiculoModel
    {

        ///<inheritdoc cref="int"/>
        [Column("EMPRESA")]
        [Required()]
        public int Empresa { get; set; }

        ///<inheritdoc cref="int"/>
        [Column("REVENDA")]
        [Required()]
        public int Revenda { get; set; }

        ///<inheritdoc cref="int"/>
        [Column("PROPOSTA")]
        [Required()]
        public int Proposta { get; set; }

        /// <inheritdoc cref="string"/>
        [Column("COR")]
        public string Cor { get; set; }

        /// <inheritdoc cref="string"/>
        [Column("MODELO")]
        public string Modelo { get; set; }

        ///<inheritdoc cref="int"/>
        [Column("CATEGORIA_VEICULO")]
        [Required()]
        public int CategoriaVeiculo { get; set; }

        ///<inheritdoc cref="int"/>
        [Column("ANO_FABRICA")]
        [Required()]
        public int AnoFabrica { get; set; }

        ///<inheritdoc cref="int"/>
        [Column("ANO_MODELO")]
        [Required()]
        public int AnoModelo { get; set; }

        ///<inheritdoc cref="char?"/>
        [Column("NOVO_USADO")]
        [Required()]
        public char? NovoUsado { get; set; }

        ///<inheritdoc cref="char?"/>
        [Column("COMBUSTIVEL")]
        [Required()]
        public char? Combustivel { get; set; }

        /// <inheritdoc cref="string"/>
        [Column("CATALOGO")]
        public string Catalogo { get; set; }

        ///<inheritdoc cref="char?"/>
        [Column("EDICAO")]
        public char? Edicao { get; set; }

    }
}
