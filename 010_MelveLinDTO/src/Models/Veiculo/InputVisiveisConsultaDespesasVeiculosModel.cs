namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Flags that tell the screen which inputs of the expense query to show.
    /// </summary>
    public class InputVisiveisConsultaDespesasVeiculosModel
    {
        public bool RelatorioAnalitico { get; set; }

        public bool EmpresaRevenda { get; set; }

        public bool OpcaoVendas { get; set; }

        public bool AlterarPrecoConcessionaria { get; set; }
    }
}
