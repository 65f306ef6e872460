/*
 * Describes a stock vehicle: chassis, brand, plate, model, years, colour, fuel, family, situation
 * and options, plus inclusion, update and return-status fields. Column attributes name the mapped
 * columns, and MaxLength caps each string, for example 7 characters for Placa and 2 for Situacao
 * and CodRetorno. Unlike VeiEstoqueFullModel, Status is a string and DtaFimReserva is nullable.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiEstoqueModel
    {
        /// <summary>
        /// The first nine properties carry no Column attribute, and their value-typed members are
        /// all nullable.
        /// </summary>
        public string CodConcessionaria { get; set; }

        public DateTime? DtaInclusao { get; set; }

        public decimal? Valor { get; set; }

        public string TipoEstoque { get; set; }

        public string Procedencia { get; set; }

        public char? StatusEnvio { get; set; }

        public string Status { get; set; }

        public char? Metodo { get; set; }

        public DateTime? DtaUltimaAtualizacao { get; set; }

        [Column("CHASSI")]
        [MaxLength(17)]
        public string Chassi { get; set; }

        [Column("NOME_MARCA")]
        [MaxLength(40)]
        public string NomeMarca { get; set; }

        [Column("PLACA")]
        [MaxLength(7)]
        public string Placa { get; set; }

        [Column("MODELO")]
        [MaxLength(20)]
        public string Modelo { get; set; }

        [Column("ANO_FABRICACAO")]
        public int AnoFabricacao { get; set; }

        [Column("ANO_MODELO")]
        public int AnoModelo { get; set; }

        [Column("COR")]
        [MaxLength(10)]
        public string Cor { get; set; }

        [Column("DES_COR")]
        [MaxLength(40)]
        public string DesCor { get; set; }

        /// <summary>
        /// DtaVenda is a non-nullable DateTime, so an unset sale date reads as DateTime.MinValue.
        /// </summary>
        [Column("DTA_VENDA")]
        public DateTime DtaVenda { get; set; }

        [Column("DES_COMBUSTIVEL")]
        [MaxLength(100)]
        public string DesCombustivel { get; set; }

        [Column("DES_FAMILIA")]
        [MaxLength(30)]
        public string DesFamilia { get; set; }

        /// <summary>
        /// The column name NovoUsado keeps mixed case, unlike the upper-case names elsewhere; the
        /// property is a non-nullable char, so an unset value is '\0'.
        /// </summary>
        [Column("NovoUsado")]
        public char NovoUsado { get; set; }

        [Column("DES_MODELO")]
        [MaxLength(100)]
        public string DesModelo { get; set; }

        [Column("SITUACAO")]
        [MaxLength(2)]
        public string Situacao { get; set; }

        [Column("DTA_FIM_RESERVA")]
        public DateTime? DtaFimReserva { get; set; }

        [Column("OPCIONAIS")]
        [MaxLength(144)]
        public string Opcionais { get; set; }

        [Column("VERSAO_RENAULT")]
        [MaxLength(12)]
        public string VersaoRenault { get; set; }

        /// <summary>
        /// MVS and Acessorios have length limits but no Column attribute.
        /// </summary>
        [MaxLength(20)]
        public string MVS { get; set; }

        [MaxLength(60)]
        public string Acessorios { get; set; }

        [Column("DTA_ENT_ESTOQUE")]
        public DateTime? DtaEntEstoque { get; set; }

        [Column("COD_RETORNO")]
        [MaxLength(2)]
        public string CodRetorno { get; set; }

        [Column("DES_RETORNO")]
        [MaxLength(250)]
        public string DesRetorno { get; set; }

        /// <summary>
        /// Versao has neither a Column attribute nor a length limit.
        /// </summary>
        public string Versao { get; set; }

        [Column("DTA_ENTRADA")]
        public DateTime? DtaEntrada { get; set; }
    }
}
