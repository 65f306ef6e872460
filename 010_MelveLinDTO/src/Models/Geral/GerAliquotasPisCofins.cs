/*
 * Plain data carriers for tax calculation with no logic beyond one derived flag: per-Uf PIS and
 * COFINS percentages with nullable character switches, per-Uf parameters for choosing a tax code,
 * and an Empresa/Revenda pair.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AliquotasPisCofinsModel
    {
        public string Uf { get; set; }
        public double PctPis { get; set; }
        public double PctCofins { get; set; }
        public char? UtilizaSuframaNordeste { get; set; }
        public char? IcmsDesonerado { get; set; }
        public char? ComoCalcularIcmsComoDesconto { get; set; }
    }

    public class ParametrosRevendaParaCalculoCodigoTributacaoModel
    {
        public string Uf { get; set; }
        public char? UsarAcrescimoPartilha { get; set; }
        /// <summary>
        /// True only when UsarAcrescimoPartilha is 'S'; null falls back to 'N', so null or any
        /// other character gives false.
        /// </summary>
        public bool RevendaUsaAcrescimoPartilha => UsarAcrescimoPartilha.GetValueOrDefault('N') == 'S';
        public int? CodigoFiscalOperacao { get; set; }
        public int? CodigoFiscalOperacaoEntradas { get; set; }

        public double? IcmsInterestadual { get; set; }
    }


    public class EmpresaRevendaDestinoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
