/*
 * One request row per Empresa, Revenda and NroOs, holding its NroRr, the SituacaoRr text and a
 * Fechada flag that is false by default.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaFechamentoResult
	{
       public long IdRetornoGarantia { get; set; }

       public int Empresa { get; set; }

       public int Revenda { get; set; }

       public int NroOs { get; set; }

       public string? NroRr { get; set; }

       public string? SituacaoRr { get; set; }

        public bool Fechada { get; set; }
    }
}
