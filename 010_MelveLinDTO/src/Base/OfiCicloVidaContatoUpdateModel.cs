/*
 * Turns a new OfiCicloVidaContato record plus the key of the stored row into update parameters,
 * copying every field from the record and only the Id from the key.
 */
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Base
{
    /// <summary>
    /// Update parameters: the new values from registro and the key the row is stored under
    /// (Original*) from identificadorRegistro.
    /// </summary>
    public class OfiCicloVidaContatoUpdateModel : OfiCicloVidaContatoModel
    {
        public long OriginalId { get; set; }

        public OfiCicloVidaContatoUpdateModel(OfiCicloVidaContatoModel registro, OfiCicloVidaContatoBaseModel identificadorRegistro)
        {
            // OriginalId comes from identificadorRegistro and Id from registro, so the two may
            // differ. When they are equal, the key stays as it is.
            OriginalId = identificadorRegistro.Id;
            // Both arguments are read with no null test, so neither may be null.
            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            ContatoAnterior = registro.ContatoAnterior;
            DtaPrevista = registro.DtaPrevista;
            Contato = registro.Contato;
            Chassi = registro.Chassi;
            KilometragemAnterior = registro.KilometragemAnterior;
            Kilometragem = registro.Kilometragem;
            DtaContatoAnterior = registro.DtaContatoAnterior;
            QtdMeses = registro.QtdMeses;
            DtaAtualizacao = registro.DtaAtualizacao;
            Usuario = registro.Usuario;
            Observacoes = registro.Observacoes;
            CicloVidaId = registro.CicloVidaId;
            Situacao = registro.Situacao;
            DtaRealizacao = registro.DtaRealizacao;
            Id = registro.Id;
        }
    }
}
