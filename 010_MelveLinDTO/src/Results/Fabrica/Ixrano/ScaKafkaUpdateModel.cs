using MelveLin.DTO.Results.Fabrica.Scania;

namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    /// <summary>
    /// Update payload for a SCA_KAFKA row: the new values from registroBase, and the key the row is
    /// stored under (OriginalIdKafka) from registroOriginal, so ID_KAFKA itself may change.
    /// </summary>
    public class ScaKafkaUpdateModel : ScaKafkaModel
    {
        public long OriginalIdKafka { get; set; }

        public ScaKafkaUpdateModel(ScaKafkaModel registroBase, ScaKafkaBaseModel registroOriginal)
        {
            OriginalIdKafka = registroOriginal.IdKafka;
            IdKafka = registroBase.IdKafka;
            DtaLog = registroBase.DtaLog;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Tentativa = registroBase.Tentativa;
            DtaBrirazoTentativa = registroBase.DtaBrirazoTentativa;
            Status = registroBase.Status;
            IdEvento = registroBase.IdEvento;
            MensagemKafka = registroBase.MensagemKafka;
            KeyKafka = registroBase.KeyKafka;
            HeaderKafka = registroBase.HeaderKafka;
            MensagemIntegracao = registroBase.MensagemIntegracao;
        }
    }
}
