/*
 * Pairs a Chassi with a non-nullable one-character ProprietarioAtual flag.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ConsultaProprietarioVeiculo
    {
        public string Chassi { get; set; }
        public char ProprietarioAtual { get; set; }
    }
}
