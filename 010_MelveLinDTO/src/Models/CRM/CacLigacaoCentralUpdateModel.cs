/*
 * Builds an exchange update by copying the edited column values from one model and the stored
 * row's key from another.
 */
namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* key of the stored row.
    /// </summary>
    public class CacLigacaoCentralUpdateModel : CacLigacaoCentralModel
    {
        public int OriginalCentralTelefonica { get; set; }

        public CacLigacaoCentralUpdateModel(CacLigacaoCentralModel registro, CacLigacaoCentralBaseModel identificadorRegistro)
        {
            // Each column is copied by hand, so a property added to CacLigacaoCentralModel stays
            // at its default here unless it gets its own line.
            CentralTelefonica = registro.CentralTelefonica;
            TipoCentral = registro.TipoCentral;
            Ativo = registro.Ativo;
            CallIp = registro.CallIp;
            CallPorta = registro.CallPorta;
            Conta = registro.Conta;
            Nome = registro.Nome;
            RecordDiretorio = registro.RecordDiretorio;
            RecordIp = registro.RecordIp;
            RecordPorta = registro.RecordPorta;
            Rota = registro.Rota;
            // The key comes from identificadorRegistro rather than registro, so CentralTelefonica
            // can carry a new code while this still holds the stored one.
            OriginalCentralTelefonica = identificadorRegistro.CentralTelefonica;
        }
    }
}
