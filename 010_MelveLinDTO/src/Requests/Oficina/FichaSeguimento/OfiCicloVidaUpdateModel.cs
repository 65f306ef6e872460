/*
 * Flattens a ciclo de vida record and its current key into one update object, copying the key's Id
 * into OriginalId and each value field one by one.
 */
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento
{
    /// <summary>
    /// Update parameters: the new values from registro and the key the row is stored under
    /// (Original*) from identificadorRegistro.
    /// </summary>
    public class OfiCicloVidaUpdateModel : OfiCicloVidaModel
    {
        public int OriginalId { get; set; }

        /// <summary>
        /// Only this constructor exists, so both records are needed, and a null argument throws
        /// NullReferenceException. Example: identificadorRegistro.Id 5 and registro.Id 7 give
        /// OriginalId 5 and Id 7.
        /// </summary>
        public OfiCicloVidaUpdateModel(OfiCicloVidaModel registro, OfiCicloVidaBaseModel identificadorRegistro)
        {
            OriginalId = identificadorRegistro.Id;
            Id = registro.Id;
            // Each line copies one property; a property added to OfiCicloVidaModel but not listed
            // here is not carried into the update.
            RepeticaoPorMeses = registro.RepeticaoPorMeses;
            RepeticaoPorKm = registro.RepeticaoPorKm;
            VigenciaIni = registro.VigenciaIni;
            VigenciaFim = registro.VigenciaFim;
            Descricao = registro.Descricao;
            CicloPorMeses = registro.CicloPorMeses;
            CicloPorKm = registro.CicloPorKm;
            Situacoes = registro.Situacoes;
            MaosDeObras = registro.MaosDeObras;
            DiasAntecipacao = registro.DiasAntecipacao;
            Modelos = registro.Modelos;
            Empresa = registro.Empresa;
            DtaUltimoProcess = registro.DtaUltimoProcess;
            Familias = registro.Familias;
            Marcas = registro.Marcas;
        }
    }
}
