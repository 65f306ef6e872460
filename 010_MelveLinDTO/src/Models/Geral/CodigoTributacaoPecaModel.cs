/*
 * Holds an int code, optional PIS and COFINS bases and an optional PosicaoFiscal. Absent values
 * stay null.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class CodigoTributacaoPecaModel
    {
        public int CodigoTributacaoS { get; set; }
        public double? BasePis { get; set; }
        public double? BaseCofins { get; set; }
        public long? PosicaoFiscal { get; set; }
    }
}
