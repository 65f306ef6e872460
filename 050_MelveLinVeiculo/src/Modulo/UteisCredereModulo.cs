using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using System;
using System.Diagnostics;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Helpers shared by the Credere integration screens: the exception log and the link between a
    /// saved simulation and the customer's contact.
    /// </summary>
    public class UteisCredereModulo : BaseModulo
    {
        public UteisCredereModulo() : this(null) { }

        public UteisCredereModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Writes the exception to the system log under the Credere process; the operation is the
        /// Credere log category (1 = general operations, 2 = API integrations).
        /// </summary>
        public void GerarLogExcecaoCredere(string mensagem, Exception excecao, int operacao = (int)EnumCredereIntegracao.Geral)
        {
            SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel()
            {
                Descricao = mensagem,
                Processo = EnumListaProcessos.CredereIntegracao,
                Operacao = operacao
            }, excecao);
        }

        /// <summary>
        /// Links the saved Credere simulation (its uuid) to the contact's latest vehicle formation,
        /// the record the integration reads the uuid back from.
        /// </summary>
        public void AtualizarInfoCredere(AtualizarInfoCredereModel model)
        {
            if (string.IsNullOrWhiteSpace(model?.UuidSimulacao))
                throw new BeltaroException("O identificador da simulação deve ser informado.", new StackTrace(true), 400);

            const string sql = @" update VEI_FORMACAO
                                     set ID_CREDERE = :UuidSimulacao
                                   where EMPRESA = :Empresa
                                     and REVENDA = :Revenda
                                     and CONTATO = :Contato
                                     and SEQUENCIA = (select MAX(F.SEQUENCIA)
                                                        from VEI_FORMACAO F
                                                       where F.EMPRESA = :Empresa
                                                         and F.REVENDA = :Revenda
                                                         and F.CONTATO = :Contato) ";

            var alterados = DbContext.Execute(sql, new
            {
                model.UuidSimulacao,
                model.Empresa,
                model.Revenda,
                model.Contato
            });

            if (alterados == 0)
                throw new BeltaroException($"Nenhuma formação encontrada para o contato {model.Contato}.", new StackTrace(true), 412);
        }
    }
}
