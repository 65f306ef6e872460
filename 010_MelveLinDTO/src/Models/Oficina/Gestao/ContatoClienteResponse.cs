namespace MelveLin.DTO.Models.Oficina.Gestao
{
    /// <summary>
    /// Ddd fields are ints; Telefone and Celular are longs, so values above 2147483647 fit.
    /// </summary>
    public class ContatoClienteResponse
    {
        public int DddTelefone { get; set; }

        public int DddCelular { get; set; }

        public long Telefone { get; set; }

        public long Celular { get; set; }
    }
}
