namespace MelveLin.DTO.Models.Veiculo.Atendimento
{
    public class ListaSelectAux
    {
        public string Valor { get; set; }
    }
}
