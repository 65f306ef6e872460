using MelveLin.DTO.Models.Oficina;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    // OfiParametroModulo: single OFI_PARAMETRO values read by the workshop modules
    public partial class OfiParametroModulo
    {
        /// <summary>
        /// AUTOSHOP_ESTOQUE_ZERO: only 'S' lets parts go out with zero stock.
        /// </summary>
        public bool ObterAutoshopEstoqueZero(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<string>("SELECT AUTOSHOP_ESTOQUE_ZERO FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction) == "S";
        }

        /// <summary>
        /// VALIDA_SERIE_MAODEOBRA as stored ('S'/'N'), null when the store has no value.
        /// </summary>
        public char? ObterValidaSerieMaodeobra(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string valor = DbContext.ObterScalar<string>("SELECT VALIDA_SERIE_MAODEOBRA FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
            return string.IsNullOrEmpty(valor) ? (char?)null : valor[0];
        }

        /// <summary>
        /// Minutes of road test plus washing (AGENDA_TEMPO_TESTE + AGENDA_TEMPO_LAVAGEM), a null column counting as zero.
        /// </summary>
        public int ObterTempoTesteLavagem(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<int>("SELECT COALESCE(AGENDA_TEMPO_TESTE, 0) + COALESCE(AGENDA_TEMPO_LAVAGEM, 0) FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// TEMPO_MINIMO_AGENDA_MECANICO in minutes, zero when not set.
        /// </summary>
        public int ObterTempoMinimoAgendaMecanico(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<int>("SELECT COALESCE(TEMPO_MINIMO_AGENDA_MECANICO, 0) FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// ORIGEM_TRAFEGO of the workshop contacts; null when the store has no value.
        /// </summary>
        public int? ObterOrigemTrafego(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<int?>("SELECT ORIGEM_TRAFEGO FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// TIPO_AGENDAMENTO 'T': the workshop schedules by time.
        /// </summary>
        public bool AgendamentoEhPorTempo(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<string>("SELECT TIPO_AGENDAMENTO FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction) == "T";
        }

        /// <summary>
        /// Print settings of the service order: the Lorneren revision debit and the special OS code.
        /// </summary>
        public OfiParametroImpressaoOSModel ObterParametrosImpressaoOS(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.Obter<OfiParametroImpressaoOSModel>("SELECT FAB_DEBITO_REVISAO_LORNEREN FatDebitoRevisaoLorneren, COALESCE(COD_OS_ESPECIAL, 0) CodOSEspecial FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
        }
    }
}
