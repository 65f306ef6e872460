using MelveLin.Utils.CNPComponentes;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{    
    /// <summary>
    /// Esse modelos representam a estrutura base de uma ficha proprietario.
    /// </summary>
    public class OfiFichaProprietarioBaseModel
    {
        /// <summary>
        /// Required and MaxLength(17) mirror OfiFichaSeguimentoBaseModel.Chassi, and Column maps
        /// the property to CHASSI.
        /// </summary>
        [Required]
        [MaxLength(17)]
        [Column("CHASSI")]
        public string Chassi { get; set; }

        /// <summary>
        /// Required never fails on a non-nullable int, so a Cliente of 0 passes validation.
        /// </summary>
        [Required]
        [Column("CLIENTE")]
        public int Cliente { get; set; }

    }
    /// <summary>
    /// Essa classe herda do OfiFichaProprietarioBaseModel que contem as informações basicas de uma ficha proprietario resumida.
    /// </summary>
    public class OfiFichaProprietarioResumidaModel : OfiFichaProprietarioBaseModel
    {
        [MaxLength(50)]
        [Column("VENDEDOR")]
        public string Vendedor { get; set; }

        /// <summary>
        /// Required never fails on a non-nullable char, so the default '\0' is accepted for
        /// UsuarioVeiculo and ProprietarioAtual.
        /// </summary>
        [Required]
        [Column("USUARIO_VEICULO")]
        public char UsuarioVeiculo { get; set; }

        [Required]
        [MaxLength(40)]
        [Column("NOME_USUARIO")]
        public string NomeUsuario { get; set; }

        [Required]
        [Column("PROPRIETARIO_ATUAL")]
        public char ProprietarioAtual { get; set; }

        [Column("DTA_ULT_ALTERACAO")]
        public DateTime? DtaUltAlteracao { get; set; }

        [Column("DTA_AQUISICAO")]
        public DateTime? DtaAquisicao { get; set; }
    }

    /// <summary>
    /// Essa classe herda do OfiFichaProprietarioResumidaModel que contem as informações basicas de uma ficha proprietario resumida e a mais completas com informações relevantes.
    /// </summary>
    public class OfiFichaProprietarioModel : OfiFichaProprietarioResumidaModel
    {
        /// <summary>
        /// These carry the same data as OfiFichaSeguimentoProprietario under shorter names, such as
        /// DtaVenSeguro for DataVencimentoSeguro. When adding a field, keep both classes in step.
        /// </summary>
        [MaxLength(50)]
        public string Revenda { get; set; }
        public int? CepRevenda { get; set; }
        public DateTime? DtaVenSeguro { get; set; }
        public DateTime? DtaVenLicenciament { get; set; }
        public int? PeriodicidadeTroca { get; set; }
        public DateTime? DtaVenda { get; set; }
        public int? PrazoFinanciamento { get; set; }
        public DateTime? DtaProximoIpva { get; set; }
        public char? EnviadoH3s { get; set; }
        public int? ClienteRevenda { get; set; }
    }

    /// <summary>
    /// Esta classe é responsável pela busca de seleção de uma Ficha Proprietario
    /// </summary>
    public class OfiFichaProprietarioSelRegistro : BuscaSelRegistro
    {
        public int Cliente { get; set; }
    }

    /// <summary>
    /// Esta classe é usada para buscar os dados a alterar de um Proprietario
    /// </summary>
    public class OfiTrocarProprietarioModel
    {
        public string NomeCliente { get; set; }
        public string Chassi { get; set; }
        public int CodigoCliente { get; set; }
    }

    /// <summary>
    /// Esta classe representa as informações que o Front ira entregar para o back criar ou alterar uma Ficha Proprietarios.
    /// </summary>
    public class OfiFichaProprietarioResult : OfiFichaSeguimentoProprietario
    {        
        /// <summary>
        /// Inherits every validation rule of OfiFichaSeguimentoProprietario, so Chassi, Cliente and
        /// NomeUsuario stay required on both create and change.
        /// </summary>
        public string NomeCliente { get; set; }
        public char PessoaFisicaJuridica { get; set; }
    }


}
