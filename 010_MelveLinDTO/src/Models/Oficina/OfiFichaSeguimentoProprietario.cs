using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Esse modelo representa a tabela OFICINA_FIC_SEGUIMENTO_PROPRIETARIO
    /// Essa classe representa a entidade de Ficha de Seguimento Proprietario.
    /// Ele possui propriedades relacionadas aos proprietarios, a quilometragem, a data da proxíma revisão e informações de consultores e lojas respectivas.
    /// </summary>
   
    public class OfiFichaSeguimentoProprietario : OfiFichaSeguimentoBaseModel
    {

        /// <summary>
        /// The Range keeps Cliente within 8 digits, from 0 to 99999999. Negative values fail, while
        /// 0 passes because Required does not test value types.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        /// <summary>
        /// Vendedor and Revenda accept null or up to 50 characters.
        /// </summary>
        [MaxLength(50)]
        public string Vendedor { get; set; }


        [MaxLength(50)]
        public string Revenda { get; set; }


        public int? CepRevenda { get; set; }


        public DateTime? DataAquisicao { get; set; }

        public DateTime? DataVencimentoSeguro { get; set; }

        public DateTime? DataVencimentoLicenciamento { get; set; }

        public int? PeriodicidadeTroca { get; set; }

        public DateTime? DataVenda { get; set; }
        public int? PrazoFinanciamento { get; set; }

        /// <summary>
        /// Required on a char never fails, so '\0' passes for both UsuarioVeiculo and
        /// ProprietarioAtual.
        /// </summary>
        [Required]
        public char UsuarioVeiculo { get; set; }

        [Required]
        [MaxLength(40)]
        public string NomeUsuario { get; set; }


        [Required]
        public char ProprietarioAtual { get; set; }


        public DateTime? DataProximoIpva { get; set; }

        public char? EnviadoH3s { get; set; }

        public int? ClienteRevenda { get; set; }

        public DateTime? DataUltimaAlteracao { get; set; }

    }
}
