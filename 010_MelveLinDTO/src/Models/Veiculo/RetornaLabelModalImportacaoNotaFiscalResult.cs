using MelveLin.DTO;


namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Texts for the import modal. The title differs for national and imported vehicles on a sales
    /// return entry.
    /// </summary>
    public class RetornaLabelModalImportacaoNotaFiscalResult
    {
        /*
       Título da Janela
       - Label1.Caption        
        Veículo Nacional - EntradaDevolução de Venda
        Veículo Importado - EntradaDevolução de Venda
       */
        public string TituloModalImportacaoNotafiscal { get; set; }
        public string CaptionDevolucao { get; set; }  // Label2.Caption
    }
}
