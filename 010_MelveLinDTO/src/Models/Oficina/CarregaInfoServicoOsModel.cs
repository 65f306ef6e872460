/*
 * Describes one service entry with validation metadata: seven key ints and a long, each bounded by
 * a Range starting at zero, followed by a long list of Nullable values and length-limited strings.
 * Only DataAnnotations validation applies these rules, such as model binding or
 * Validator.TryValidateObject. With TryValidateObject, validateAllProperties must be true for
 * Range and MaxLength to run, or only Required is checked. Amounts mix decimal and double, and C#
 * has no implicit conversion between them, so arithmetic across the two needs explicit casts.
 * Nullable members stay null when omitted, while the others fall back to 0, '\0' or null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class CarregaInfoServicoOsModel
    {
        #region [CHAVE]
        /// <summary>
        /// Each key Range starts at 0, so negative values fail as well as overlong ones. For
        /// example, Empresa 1234567 has seven digits and is rejected, while 999999 passes.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroLancamento { get; set; }

        /// <summary>
        /// 9_999999999 is 9,999,999,999, which is beyond int. Range therefore uses its double
        /// overload and compares Contato after converting it to double, so 10,000,000,000 fails.
        /// </summary>
        [Required]
        [Range(0, 9_999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroSolicitacao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroLancamentoSol { get; set; }
        #endregion
        /// <summary>
        /// Nullable members such as Mecanico carry no attributes, so validation accepts null or any
        /// value, and a consumer must handle null itself.
        /// </summary>
        public Nullable<int> Mecanico { get; set; }
        /// <summary>
        /// The nine-digit upper bound 999,999,999 still fits in int, whose maximum is
        /// 2,147,483,647.
        /// </summary>
        [Required]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
        public int Servico { get; set; }
        public Nullable<int> Kit { get; set; }
        public Nullable<int> CodigoTributacao { get; set; }

        /// <summary>
        /// MaxLength counts characters and treats null as valid, so TipoServico may be absent, but
        /// a seven-character string fails.
        /// </summary>
        [MaxLength(6)]
        public string TipoServico { get; set; }
        public Nullable<System.DateTime> DtaRequisicao { get; set; }
        public Nullable<int> NroRequisicao { get; set; }

        /// <summary>
        /// Required only rejects null, so on value types like this double, the decimal ValServico
        /// and the char Situacao it always passes, even for 0 or '\0'.
        /// </summary>
        [Required]
        public double Quantidade { get; set; }
        public Nullable<double> ValDesconto { get; set; }
        public Nullable<double> PerDesconto { get; set; }

        [Required]
        public decimal ValServico { get; set; }
        public Nullable<decimal> ValServicoImp { get; set; }
        public Nullable<char> TipoDesconto { get; set; }
        public Nullable<int> TipoRequisicao { get; set; }
        public Nullable<decimal> ValIssRetido { get; set; }

        [Required]
        public char Situacao { get; set; }

        [MaxLength(100)]
        public string Observacao { get; set; }
        public Nullable<System.DateTime> DtaInicioServico { get; set; }
        public Nullable<char> SitGarantiaGm { get; set; }
        public Nullable<int> NroProdutivos { get; set; }

        [MaxLength(40)]
        public string Descricao { get; set; }
        public Nullable<double> ValDescontoFranquia { get; set; }
        public Nullable<long> ContatoDes { get; set; }
        public Nullable<long> NumeroNfDespesa { get; set; }
        public Nullable<int> EmpresaNfDespesa { get; set; }
        public Nullable<int> RevendaNfDespesa { get; set; }

        [MaxLength(5)]
        public string SerieNfDespesa { get; set; }

        [MaxLength(3)]
        public string TptransNfDespesa { get; set; }
        public Nullable<int> ContadorNfDespesa { get; set; }
        public Nullable<decimal> ValInssRetido { get; set; }
        public Nullable<decimal> ValBasePcc { get; set; }
        public Nullable<decimal> ValPisSt { get; set; }
        public Nullable<decimal> ValCofinsSt { get; set; }
        public Nullable<decimal> ValCsll { get; set; }
        public Nullable<decimal> ValDescontoIrrf { get; set; }

        [MaxLength(2000)]
        public string ObsMecanico { get; set; }

        [MaxLength(20)]
        public string MaodeobraPaf { get; set; }
        public Nullable<decimal> BaseInss { get; set; }
        public Nullable<decimal> ValBaseIssqnRetido { get; set; }
        public Nullable<int> ClaimNoIls { get; set; }
        public Nullable<char> DamageCausingIls { get; set; }
        public Nullable<decimal> ValBasePisSt { get; set; }
        public Nullable<decimal> ValBaseCofinsSt { get; set; }

        [MaxLength(30)]
        public string CodBarras { get; set; }
        public Nullable<int> NroRequisicaoServ { get; set; }
        public Nullable<int> OrdemNfseDesteServico { get; set; }
        public Nullable<char> Corretivo { get; set; }
        public Nullable<char> Preventivo { get; set; }

        [MaxLength(20)]
        public string PacotePps { get; set; }
        public Nullable<char> PacoteOriginalPps { get; set; }
        public Nullable<decimal> BaseDescontoIrrf { get; set; }
        public Nullable<double> PctIrrf { get; set; }

        [MaxLength(50)]
        public string DescCategoriaIrrf { get; set; }

        /// <summary>
        /// With Required and MaxLength together, a null, empty or whitespace-only ModeloServico
        /// fails Required, because empty strings are disallowed by default. More than 7 characters
        /// fails MaxLength.
        /// </summary>
        [Required]
        [MaxLength(7)]
        public string ModeloServico { get; set; }

        [Required]
        [MaxLength(15)]
        public string Maodeobra { get; set; }

        [MaxLength(3)]
        public string DetalhamentoEngenharia { get; set; }

        [MaxLength(8)]
        public string AdicionalServico { get; set; }
        /// <summary>
        /// The blank line between the attributes changes nothing: both Required and MaxLength(35)
        /// apply to DesResumida.
        /// </summary>
        [Required]
        
        [MaxLength(35)]
        public string DesResumida { get; set; }
        public Nullable<char> TipoServicoOs { get; set; }

        [MaxLength(40)]
        public string Nome { get; set; }
        public Nullable<long> NroOrcamento { get; set; }
        public Nullable<double> ValDescontoReal { get; set; }
        public Nullable<char> GarRecallLanreria { get; set; }
        public Nullable<char> SolicitacaoServPadrao { get; set; }

        [MaxLength(40)]
        public string ConcatDes { get; set; }
        public Nullable<int> PsaFfTipo { get; set; }
    }
}
