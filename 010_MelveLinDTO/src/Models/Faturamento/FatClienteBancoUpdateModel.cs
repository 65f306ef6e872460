namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Parameters of the FAT_CLIENTE_BANCO update: the new values of the row and, as
    /// OriginalCliente, OriginalContaCorrente, the key of the row as it was before the change.
    /// </summary>
    public class FatClienteBancoUpdateModel : FatClienteBancoModel
    {
        public FatClienteBancoUpdateModel(FatClienteBancoModel registro, FatClienteBancoBaseModel identificadorRegistro)
        {
            OutroTitular = registro.OutroTitular;
            Terceiro = registro.Terceiro;
            Cliente = registro.Cliente;
            ContaCorrente = registro.ContaCorrente;
            ContaDeposito = registro.ContaDeposito;
            Cidade = registro.Cidade;
            DesAgencia = registro.DesAgencia;
            DesBanco = registro.DesBanco;
            DigitoAgencia = registro.DigitoAgencia;
            DigitoConta = registro.DigitoConta;
            Especial = registro.Especial;
            NroAgencia = registro.NroAgencia;
            NroBanco = registro.NroBanco;
            TipoConta = registro.TipoConta;
            OriginalCliente = identificadorRegistro.Cliente;
            OriginalContaCorrente = identificadorRegistro.ContaCorrente;
        }

        public int OriginalCliente { get; set; }
        public string OriginalContaCorrente { get; set; }
    }
}
