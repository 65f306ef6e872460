/*
 * Bundles six integer codes returned as starting data, and none is nullable, so an unset code
 * reads 0.
 */
namespace MelveLin.DTO.Results.Financeiro
{
    public class DadosIniciaisStoneResult
    {
        public int RevendaSaida { get; set; }
        public int BancoSaida { get; set; }
        public int OrigemSaida { get; set; }
        public int TransacaoSaida { get; set; }
        public int GrupoSaida { get; set; }
        public int Departamento { get; set; }
    }
}
