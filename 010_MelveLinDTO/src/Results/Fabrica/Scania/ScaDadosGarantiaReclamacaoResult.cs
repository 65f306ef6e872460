/*
 * Holds one IdGarantiaReclama row with codes and display texts, and ObterModelo turns it into a
 * ScaDadosGarantiaReclamacaoCodModel. The copy leaves out IdNaturezaGarantia, IdTipoCampanha,
 * CodCgarantia and every Des* text except DescricaoLaudo. It also narrows the string Dealerfras to
 * one character.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System.Linq;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaReclamacaoResult
	{
       public long IdGarantiaReclama { get; set; }
       public long IdGarantia { get; set; }
       public char Laudo { get; set; }
       public string DescricaoLaudo { get; set; }
       public int? CodFabricante { get; set; }
       public int? IdNaturezaGarantia { get; set; }
       public string CodNaturezaGarantia { get; set; }
       public string DesNaturezaGarantia { get; set; }
       public string TesteCampo { get; set; }
       public string Campanha { get; set; }
       public int? IdTipoCampanha { get; set; }
       public string CodTipoCampanha { get; set; }
       public string DesTipoCampanha { get; set; }
       public int? IdCgarantia { get; set; }
       public string CodCgarantia { get; set; }
       public string DesCgarantia { get; set; }
       public string NroSerieConjunto { get; set; }
       public string Dealerfras { get; set; }
       public string DealerfrasNr { get; set; }

	   /// <summary>
	   /// Dealerfras.First() is the LINQ extension over the string's characters, so "S12" yields
	   /// 'S'. The IsNullOrEmpty test has to come first, because First() throws on an empty
	   /// sequence and on null.
	   /// </summary>
	   public ScaDadosGarantiaReclamacaoCodModel ObterModelo()
	   {
		   // Dealerfras gives its first character, or 'N' when it is empty or null: the value the
		   // module writes for a missing one.
		   return new ScaDadosGarantiaReclamacaoCodModel { Campanha = Campanha, CodFabricante = CodFabricante, CodNaturezaGarantia = CodNaturezaGarantia, CodTipoCampanha = CodTipoCampanha, Dealerfras = string.IsNullOrEmpty(Dealerfras) ? 'N' : Dealerfras.First(), DealerfrasNr = DealerfrasNr, DescricaoLaudo = DescricaoLaudo, IdCgarantia = IdCgarantia, IdGarantia = IdGarantia, IdGarantiaReclama = IdGarantiaReclama, Laudo = Laudo, NroSerieConjunto = NroSerieConjunto, TesteCampo = TesteCampo };
	   }
	}
}
