/*
 * Records follow-up entries under the FWP activity code for one Ficha, using the Empresa, Revenda,
 * Contato and Ficha fixed at construction. Atualiza first loads the FWP activity stored for the
 * Ficha and stops with a 412 error unless one exists with Status "P" and FormaContato is positive.
 * When the requested Status is not "P", it also creates a providence and links that code to the
 * activity it posts. Cancelar skips every check, always creates a providence and posts an activity
 * with Status "C".
 */
using System;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class FollowUpModulo
    {
        /// <summary>
        /// Activity code stamped on every activity row this class reads or posts, and passed as the
        /// last argument of IncluirProvidencia.
        /// </summary>
        private const string Atividade = "FWP";

        public int Empresa { get; private set; }
        public int Revenda { get; private set; }
        public long Contato { get; private set; }
        public long Ficha { get; private set; }

        /// <summary>
        /// The setters are private, so an instance always targets the Ficha given here.
        /// </summary>
        public FollowUpModulo(int Empresa, int Revenda, long Contato, long Ficha)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.Contato = Contato;
            this.Ficha = Ficha;
        }

        /// <summary>
        /// Motivo defaults to -1 and reaches IncluirProvidencia unchanged; Agendado is only copied
        /// into DtaContatoAgendado.
        /// </summary>
        public void Atualiza(string Status, int CodigoUsuario, int FormaContato, string Comentario, DateTime? Agendado = null, int Motivo = -1)
        {
            // Stays null when Status is "P", so the posted activity then has no linked providence.
            int? CodigoProvidencia = null;

            CacAtividadeModulo cacAtividadeModulo = new CacAtividadeModulo();
            // The activity code is passed wrapped in single quotes, unlike the plain code stored
            // on the new row below.
            CacAtividadeModel cacAtividade = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, $"'{Atividade}'");

            // A missing row and an empty Status are treated alike; the null test comes first, so
            // Status is never read on a null model.
            if (cacAtividade == null || string.IsNullOrEmpty(cacAtividade.Status))
            {
                throw new BeltaroException("Ficha não possui atividade de Follow Up.", null, 412);
            }
            // Any stored Status other than "P" is rejected, and the message shows the text that
            // ObterstatusDescricao returns for it.
            if (cacAtividade.Status != "P")
            {
                throw new BeltaroException($"Ultima atividade de Follow Up com Status {cacAtividadeModulo.ObterstatusDescricao(cacAtividade.Status)}, não pode realizar Follow Up.", null, 412);
            }
            // Zero or negative values are rejected; this runs only after the activity checks pass.
            if (FormaContato <= 0)
            {
                throw new BeltaroException($"Forma de contato não informada.", null, 412);
            }

            // Example: Status "R" creates a providence before the activity is posted, while Status
            // "P" skips it.
            if (Status != "P")
            {
                CodigoProvidencia =  new CacProvidenciaModulo().IncluirProvidencia(Empresa, Revenda, Contato, CodigoUsuario, -1, FormaContato, FormaContato, Comentario, null, Motivo, false, Atividade);
            }

            // A new activity row is posted rather than the loaded one changed; DtaAtividade and
            // DtaContatoRealizado both take the current local time.
            CacAtividadeModel atividade = new CacAtividadeModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Ficha = Ficha,
                Atividade = Atividade,
                Status = Status,
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = Agendado,
                DtaContatoRealizado = DateTime.Now,
                Observacao = Comentario,
                Integrado = "S",
                Providencia = CodigoProvidencia
            };

            new CacAtividadeModulo().PostCacAtividade(atividade);
        }

        public void Cancelar(int CodigoUsuario, int FormaContato, string Comentario)
        {
            // Unlike Atualiza, nothing is validated here, and Motivo is fixed at -1.
            int CodigoProvidencia = new CacProvidenciaModulo().IncluirProvidencia(Empresa, Revenda, Contato, CodigoUsuario, -1, FormaContato, FormaContato, Comentario, null, -1, false, Atividade);

            CacAtividadeModel atividade = new CacAtividadeModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Ficha = Ficha,
                Atividade = Atividade,
                Status = "C",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = DateTime.Now,
                Observacao = Comentario,
                Integrado = "S",
                Providencia = CodigoProvidencia
            };

            new CacAtividadeModulo().PostCacAtividade(atividade);
        }
    }
}
