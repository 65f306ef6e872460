/*
 * Holds three independent data sets used in part selection. The first has extra sale data:
 * presence indicator, final-consumer flag, delivery UF and FisJur. The second has a contact's
 * client and contact form, and the third has ICMS settings of a fiscal operation as
 * single-character flags. The contact's IndicadorPresenca is nullable, while the one in the
 * additional data is not.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiDadoAdicional
    {
        public int IndicadorPresenca { get; set; }
        public string ConsumidorFinal { get; set; }
        public string UfEntrega { get; set; }
        public string FisJur { get; set; }
        public string ConsumidorFinalCat{get;set;}
    }

    public class SelPecaPaiContato
    {
        public long Cliente { get; set; }
        public int FormaContato { get; set; }
        public int? IndicadorPresenca { get; set; }
        public int Categoria { get; set; }
        public string ConsumidorFinal { get; set; }
        public string UfEntrega { get; set; }
    }

    public class SelPecaPaiCodFiscalOperacao
    {
        public double AliquotaIcms { get; set; }
        public char CalcIcmsNaoGravaNanf { get; set; }
        public char SomaICMSNota { get; set; }
        public char SomaICMSNotaDE { get; set; }
        public double AliqDiferimentoICMS { get; set; }
        public char GravarICMSOper { get; set; }
        public char CalcICMSDiferNT201305 { get; set; }
    }
}
