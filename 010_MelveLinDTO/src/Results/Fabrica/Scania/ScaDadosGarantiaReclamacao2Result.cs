/*
 * Holds one IdGarantiaReclama2 row with both codes and display texts, and ObterModelo copies part
 * of it into a ScaDadosGarantiaReclamacao2CodModel. The copy keeps identifiers, codes, dates and
 * the remaining mileages and numbers. It drops every Des* text, IdGrupoDefeito, Idfalha,
 * Kilometragem and PesoBruto. A field added here reaches the model only if ObterModelo assigns it.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaReclamacao2Result
	{
       public long IdGarantiaReclama2 { get; set; }
       public long IdGarantia { get; set; }
       public int? IdGrupoDefeito { get; set; }
       public string CodGrupoDefeito { get; set; }
       public string DesGrupoDefeito { get; set; }
       public string Marca { get; set; }
       public int? Linha { get; set; }
       public string DesGrupo { get; set; }
       public int? Empresa { get; set; }
       public int? PecaCausadora { get; set; }
       public string? DesPecaCausadora { get; set; }
       public int? Idfalha { get; set; }
       public string? CodFalha { get; set; }
       public string? DesFalha { get; set; }
       public char? Exportacao { get; set; }
       public string? ExtensaoGarantia { get; set; }
       /// <summary>
       /// Kilometragem and PesoBruto are non-nullable, so an unset one reads 0; neither is passed
       /// to the model.
       /// </summary>
       public int Kilometragem { get; set; }
       public long PesoBruto { get; set; }
       public int? KmPickup { get; set; }
       public int? KmGuincho { get; set; }
       public int? PesoVeiculo { get; set; }
       public long? Nf1 { get; set; }
       public long? Nf2 { get; set; }
       public DateTime? DtaNf { get; set; }
       public DateTime? DtaReparoAnt { get; set; }
       public int? KmReparoAnt { get; set; }
       public string? Motor { get; set; }
       public DateTime? DtaInspEntrega { get; set; }
       public string? AutorizaGoodwill { get; set; }
	   /// <summary>
	   /// Each call builds a fresh model, so later changes to this object do not reach a model
	   /// already returned. Nullable values carry over as they are, null included.
	   /// </summary>
	   public ScaDadosGarantiaReclamacao2CodModel ObterModelo()
	   {
		   return new ScaDadosGarantiaReclamacao2CodModel { AutorizaGoodwill = AutorizaGoodwill, CodFalha = CodFalha, CodGrupoDefeito = CodGrupoDefeito, DtaInspEntrega = DtaInspEntrega, DtaNf = DtaNf, DtaReparoAnt = DtaReparoAnt, Empresa = Empresa, Exportacao = Exportacao, ExtensaoGarantia = ExtensaoGarantia, IdGarantia = IdGarantia, IdGarantiaReclama2 = IdGarantiaReclama2, KmGuincho = KmGuincho, KmPickup = KmPickup, KmReparoAnt = KmReparoAnt, Linha = Linha, Marca = Marca, Motor = Motor, Nf1 = Nf1, Nf2 = Nf2, PecaCausadora = PecaCausadora, PesoVeiculo = PesoVeiculo };
	   }
	}
}
