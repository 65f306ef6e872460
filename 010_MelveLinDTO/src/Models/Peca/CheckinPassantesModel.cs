/*
 * Holds one check-in with its int code, NomeCliente and PlacaVeiculo.
 */
namespace MelveLin.DTO.Models.Peca
{
    public class CheckinPassantesModel
    {
        public int CodigoCheckin { get; set; }
        public string NomeCliente { get; set; }
        public string PlacaVeiculo { get; set; }
    }
}
