/*
 * Starts or continues a customer contact and returns its contact number. VerificaSeCriaAtendimento
 * is the entry point. When the origin allows starting an attendance and no contact is sent, it
 * creates the contact, logs a providence and inserts its OFI_ATENDIMENTO row. When a contact is
 * sent, it passes to GravaDadosContatoAgenda, which logs a providence, forwards the contact to the
 * request's user, and adds the OFI_ATENDIMENTO and FAT_DADO_ADICIONAL rows only if they are
 * missing. ObterDadosFormaIniciativa separately supplies the contact forms and visibility flags
 * for the screen.
 */
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.VEP;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.Pecas.Modulos;
using MelveLin.Geral;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Application.VEP.Modulo
{
    public class SelecionaFormaContatoModulo : BaseModulo
    {
        /// <summary>
        /// Any database that is not SQL Server is reported as ORACLE.
        /// </summary>
        public string BancoDeDados => !DbContext.IsSqlServer() ? "ORACLE" : "SQLSERVER";

        public long GravaDadosContatoAgenda(FormaContatoRequest dados)
        {
            // Checked before any write, so a request without a contact changes nothing.
            if (!dados.Contato.HasValue)
                throw new BeltaroException("Necessário enviar o contato selecionado!");

            new CacProvidenciaModulo().NovaProvidencia(dados.Empresa, dados.Revenda, (int)dados.Contato.Value, dados.Usuario, dados.Usuario, dados.FormaContato, dados.FormaContato, "Continuação do atendimento");

            // Named parameters are bound from the request object, so :Usuario here is the same
            // user recorded in the providence above.
            DbContext.Execute(@"update CAC_CONTATO set USUARIO_ENCAMINHADO = :Usuario where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato", dados, usaFilaExecucao: true);

            // Check-then-insert: a repeated call for the same contact finds the row and skips the
            // insert.
            if (!VerificaSeExisteOfiAtendimento(dados))
                InsereOfiAtendimento(dados);

            // The origin code is computed from the request and spliced into the SQL text rather
            // than bound; a result of 0 counts as no additional-data row for this contact and
            // origin.
            if (DbContext.ObterScalar<long>($@"select CONTATO from FAT_DADO_ADICIONAL where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and ORIGEM = '{SelPecaPaiOrigemModulo.TestaOrigem(dados).RetornaOrigem()}'", dados) == 0)
            {
                DadosIdentificacaoAtendimentoModel parametro = new DadosIdentificacaoAtendimentoModel
                {
                    Empresa = dados.Empresa,
                    Revenda = dados.Revenda,
                    Contato = dados.Contato.Value,
                    CodigoOrigem = dados.CodigoOrigem
                };
                new InformacoesAdicionaisModulo(parametro, false).InserirDadosIniciaisFatDadoAdicional(parametro);
            }

            // Returns the contact number it was given; none is created on this path.
            return dados.Contato.Value;
        }

        private bool VerificaSeExisteOfiAtendimento(FormaContatoRequest dados)
        {
            string sql = @"SELECT CONTATO FROM OFI_ATENDIMENTO WHERE EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";
            if (DbContext.ObterScalar<long>(sql, dados) == 0)
                return false;

            return true;
        }

        private void InsereOfiAtendimento(FormaContatoRequest dados)
        {
            // A missing validity parameter means 0 days, so the validity date is computed from the
            // current time with no days added.
            int dataDias = PecParametroModulo.GetParametroDiaValidadeAtendimento(dados.Empresa, dados.Revenda) ?? 0;
            DateTime dataValidade = GerCalendario.CalculaDataValidade(dados.Empresa, dados.Revenda, DateTime.Now, dataDias);

            int codigoVendedor = DbContext.ObterScalar<int>("select vendedor from fat_vendedor where empresa = :Empresa and revenda = :Revenda and usuario = :Usuario", dados);

            var sql = $@"INSERT INTO OFI_ATENDIMENTO 
                            (EMPRESA, REVENDA, CONTATO, ORIGEM, SITUACAO, CLIENTE_EMISSAO_NF, CLIENTE_FATURAMENTO, VENDEDOR, DTA_AGENDAMENTO, DTA_VALIDADE, USUARIO, BRIRAZO_SOLICITACAO) VALUES
                            (:Empresa, :Revenda, :Contato, '{SelPecaPaiOrigemModulo.TestaOrigem(dados).RetornaOrigem()}', 0,  :Cliente, :Cliente, :Vendedor, :DataAtual, :dataValidade, :Usuario, :BrirazoSolicitacao )";

            // DataAtual reads the clock again, separately from the DateTime.Now used for the
            // validity date.
            DbContext.Execute(sql, new { dados.Empresa, dados.Revenda, dados.Contato, dados.Usuario, vendedor = codigoVendedor, dados.Cliente, BrirazoSolicitacao = 1, DataAtual = DateTime.Now, dataValidade }, usaFilaExecucao: true);
        }

        public long VerificaSeCriaAtendimento(FormaContatoRequest dados)
        {
            SelPecaPaiOrigemModulo origemModulo = new SelPecaPaiOrigemModulo();
            bool controleOrigemAtendimento = origemModulo.ValidaFluxoInicioAtendimento(dados.CodigoOrigem);

            // usado quando não tem contato gravado e será o balcão, exemplo: VEP, I.O do Oficina, etc
            if (controleOrigemAtendimento && !dados.Contato.HasValue)
            {
                // Iniciativa is only demanded when a new contact must be created.
                if(!dados.Iniciativa.HasValue)
                    throw new BeltaroException("Necessário selecionar campo iniciativa!");

                int codigoVendedor = DbContext.ObterScalar<int>("select vendedor from fat_vendedor where empresa = :Empresa and revenda = :Revenda and usuario = :Usuario", dados);

                GravaContatoModulo gravaContatoModulo = new GravaContatoModulo(dados.Empresa, dados.Revenda, dados.Cliente, dados.Usuario, codigoVendedor, dados.FormaContato, origem: 'P', ativoPassivo: dados.Iniciativa!.Value);
                long contato = gravaContatoModulo.GravaContato();

                new CacProvidenciaModulo().NovaProvidencia(dados.Empresa, dados.Revenda, (int)contato, dados.Usuario, dados.Usuario, dados.FormaContato, dados.FormaContato, "Iniciado Atendimento Balcão.");
                // Storing the new number in the request must happen before InsereOfiAtendimento,
                // which binds :Contato from it.
                dados.Contato = contato;

                // No existence check here, since the contact was just created.
                InsereOfiAtendimento(dados);
                return contato;
            }

            // A sent contact is continued whatever the origin check returned.
            if (dados.Contato.HasValue)
                return GravaDadosContatoAgenda(dados);

            // Reached only with no contact and an origin that does not allow starting one.
            throw new BeltaroException($"Origem {dados.CodigoOrigem} - {dados.IdentificadorOrigem} não permite criação de um novo contato");
        }

        public FormaContatoResponse ObterDadosFormaIniciativa(VendaExternaPecasModel dados)
        {

            FatClienteModulo fatClienteModulo = new FatClienteModulo();
            // Throws 412 for a customer in an irregular situation; nothing else goes into the response.
            fatClienteModulo.BuscaSituacaoIrregularCliente(dados.Cliente);
            SelPecaPaiOrigemModulo origemModulo = new SelPecaPaiOrigemModulo();
            // The same origin check drives both visibility flags.
            bool controleOrigemAtendimento = origemModulo.ValidaFluxoInicioAtendimento(dados.CodigoOrigem);

            return new FormaContatoResponse
            {
                ListaFormaContato = ObterListaFormaContato(dados.Empresa),
                IniciativaVisivel = controleOrigemAtendimento,
                ListaAtendimentosClienteVisivel = controleOrigemAtendimento,
                Iniciativa = 'A'
            };
        }

        private List<FormaContatoIniciativaModel> ObterListaFormaContato(int empresa)
        {
            // Only forms flagged UTILIZAR_FAP = 'S', highest code first.
            string sql = @"select
                                    FORMA_CONTATO as FormaContato,
                                    DES_FORMA_CONTATO as DescricaoFormaContato
                                    from CAC_FORMA_CONTATO 
                                    where EMPRESA = :empresa and UTILIZAR_FAP = 'S' order by FORMA_CONTATO desc";

            return DbContext.ObterLista<FormaContatoIniciativaModel>(sql, new { empresa }, usaFilaExecucao: true);
        }
    }
}
