namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Data loaded when receiving a vehicle in transit. It is not edited on screen but must be
    /// fetched before saving.
    /// </summary>
    public class ClickCheckboxRecVeiTransitoResult
    {
        // [VeiNotasFiscaisEntrada.usp] Consulta Dados da Proc, que não é editado na tela necessita de buscar para salvar
        public int? Fornecedor { get; set; } // = GrvRcFrmGerenciador.qryNfeCabEMITENTE_CPF_CNPJ
        public int ViaTransporte { get; set; } // qryNfeCabmodFrete
        public int? Departamento { get; set; } // propFornCab.rgNotaFiscal.qryNfeCabFat_departamento
        public int? FonteFornecedor { get; set; } // fonte:  ConFornecedoresClientes
        public int CategoriaVeiculo { get; set; }
        public char TipoComercializacaoVeiculo { get; set; }
        public int? CodTributacaoVeiculo { get; set; }
        /// <summary>
        /// Per the trailing comment, when the category is 2 and the vehicle tax code is 0, this is
        /// set to 3.
        /// </summary>
        public int TributaFreteVeiculo { get; set; }// Passar juntamente com o parámetro de categoria se o parametro categoria for 2 e tributa veículo for 0 setar 3
        public int TributaSeguroVeiculo { get; set; }
        public int TributaOpcionaisVeiculo { get; set; }
    }
}
