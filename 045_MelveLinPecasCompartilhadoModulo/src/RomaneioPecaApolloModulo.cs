/*
 * Loads the single record used to print a parts romaneio, and picks one of two SQL queries by the
 * item's origin. When Origem is 'O', the query reaches customer, mechanic, order and attendance
 * data through the workshop order tables. Otherwise it starts from the contact and writes its
 * outer joins either in Oracle's (+) syntax or in ANSI LEFT OUTER JOIN form, depending on the
 * database. Both queries splice in the filter from SqlWhereSelecionaDados, and DbContext.Obter
 * receives the item alongside the query. A null result becomes a PreconditionFailed error.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using System.Net;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    public class RomaneioPecaApolloModulo : BaseModulo
    {
        /// <summary>
        /// The shared filter names its parameters Romaneio, Empresa, Revenda and
        /// TipoTransacaoRomaneio, so item is expected to supply values under those names. Origem
        /// chooses the query, and any value other than 'O' takes the contact-based one.
        /// </summary>
        public RomaneioPecaApolloModel SelecionaDados(PecRomaneioPecaDadosModel item)
        {
            string SqlSelecao = "";
            if (item.Origem == 'O')
            {
                // All seven tables are inner-joined in the where clause, so a romaneio without a
                // matching order part, mechanic, order, category and attendance yields no row and
                // ends in the error below. Customer name and each delivery address field come from
                // separate scalar subqueries through CAC_CONTATO. TIPO_ATENDIMENTO 'E' maps to
                // EXTERNO, and every other value, null included, maps to LOCAL.
                SqlSelecao = @"SELECT (select CLI.NOME from FAT_CLIENTE CLI, CAC_CONTATO CAC where CLI.CLIENTE = CAC.CLIENTE and CAC.EMPRESA = ROM.EMPRESA and CAC.REVENDA = ROM.REVENDA and CAC.CONTATO = ROM.CONTATO) Nome,
                            (select CLIENTE from CAC_CONTATO where EMPRESA = ROM.EMPRESA and REVENDA = ROM.REVENDA and CONTATO = ROM.CONTATO) Cliente, (select CLI.LOGRADOURO_ENTREGA from FAT_CLIENTE CLI, CAC_CONTATO CAC
                            where CLI.CLIENTE = CAC.CLIENTE and CAC.EMPRESA = ROM.EMPRESA and CAC.REVENDA = ROM.REVENDA and CAC.CONTATO = ROM.CONTATO) LogradouroEntrega, (select CLI.COMPLEMENTO_ENTREGA from FAT_CLIENTE CLI, CAC_CONTATO CAC 
                            where CLI.CLIENTE = CAC.CLIENTE and CAC.EMPRESA = ROM.EMPRESA and CAC.REVENDA = ROM.REVENDA and CAC.CONTATO = ROM.CONTATO) ComplementoEntrega, (select CLI.BAIRRO_ENTREGA from FAT_CLIENTE CLI, CAC_CONTATO CAC
                            where CLI.CLIENTE = CAC.CLIENTE and CAC.EMPRESA = ROM.EMPRESA and CAC.REVENDA = ROM.REVENDA and CAC.CONTATO = ROM.CONTATO) BairroEntrega, OS.NRO_OS NumeroOS, OS.COR_PRISMA CorPrisma, OS.NRO_PRISMA NumeroPrisma, ROM.CONTATO Contato, ROM.OBSERVACAO Observacao,
                            ROM.ROMANEIO Romaneio, ROM.NUMERO_NOTA_FISCAL_ENTRADA NumeroNotaFiscalEntrada, ROM.NUMERO_VOLUME NumeroVolume, ROM.ESPECIE_VOLUME EspecieVolume, ROM.QTD_VOLUMES QuantidadeVolumes, ROM.ORDEM_IMPRESSAO OrdemImpressao, MEC.NOME Mecanico,
                            VEND.NOME Requisitante, CAT.DES_CATEGORIA DescricaoCategoria, ate.SERVICO_INTERNO ServicoInterno, ate.SERVICO_EXTERNO ServicoExterno, ate.SERVICO_REVISAO ServicoRevisao, ate.SERVICO_GARANTIA ServicoGarantia, ATE.MODELO ModeloVeiculo,
                            (SELECT VMO.DES_MODELO FROM VEI_MODELO VMO WHERE VMO.EMPRESA = ate.EMPRESA AND VMO.MODELO = ate.MODELO) DescricaoModeloVeiculo, 
                            (SELECT FAV.NOME FROM FAT_VENDEDOR FAV WHERE FAV.EMPRESA = ate.EMPRESA AND FAV.REVENDA = ate.REVENDA AND FAV.VENDEDOR = ate.Vendedor) NomeVendedor, ATE.PLACA PlacaCliente, 
                            case when ATE.TIPO_ATENDIMENTO = 'E' then 'EXTERNO' when ATE.TIPO_ATENDIMENTO = 'L' then 'LOCAL' else 'LOCAL' end TipoAtendimentoOfi from PEC_ROMANEIO ROM, FAT_VENDEDOR VEND,
                            OFI_PECA_OS PEC, OFI_MECANICO MEC, OFI_ORDEM_SERVICO OS, OFI_CATEGORIA_OS CAT, OFI_ATENDIMENTO ATE " + SqlWhereSelecionaDados() + @"
                            and VEND.EMPRESA = ROM.EMPRESA and VEND.REVENDA = ROM.REVENDA and VEND.USUARIO = ROM.SOLICITANTE and PEC.EMPRESA  = ROM.EMPRESA and PEC.REVENDA  = ROM.REVENDA and PEC.NRO_OS = ROM.NRO_OS and PEC.NRO_LANCAMENTO = ROM.NRO_LANCAMENTO
                            and MEC.EMPRESA  = PEC.EMPRESA and MEC.REVENDA  = PEC.REVENDA and MEC.MECANICO = PEC.MECANICO and OS.EMPRESA = PEC.EMPRESA and OS.REVENDA = PEC.REVENDA and OS.NRO_OS = PEC.NRO_OS and CAT.EMPRESA  = OS.EMPRESA and CAT.REVENDA  = OS.REVENDA
                            AND ATE.EMPRESA = OS.EMPRESA AND ATE.REVENDA = OS.REVENDA AND ATE.CONTATO = OS.CONTATO and CAT.CATEGORIA_OS = OS.CATEGORIA_OS";
            }
            else
            {
                // This string stops right after CAC_CONTATO, and the remaining tables, joins and
                // filter are appended below in the dialect the database needs. NomeTransportadora
                // reads DAD, which only exists once the appended part brings in
                // FAT_DADO_ADICIONAL.
                SqlSelecao = @"select CLI.NOME Nome, CLI.CLIENTE Cliente, CLI.LOGRADOURO_ENTREGA LogradouroEntrega, CLI.COMPLEMENTO_ENTREGA ComplementoEntrega, CLI.BAIRRO_ENTREGA BairroEntrega, CAC.CONTATO Contato, VEND.NOME Requisitante,
                            ROM.ROMANEIO Romaneio, ROM.OBSERVACAO Observacao, ROM.NUMERO_NOTA_FISCAL_ENTRADA NumeroNotaFiscalEntrada, ROM.NUMERO_VOLUME NumeroVolume, ROM.ESPECIE_VOLUME EspecieVolume, ROM.QTD_VOLUMES QuantidadeVolumes,
                            ROM.ORDEM_IMPRESSAO OrdemImpressao, DEP.NOME_ABREV NomeAbreviado, (SELECT FAV.NOME FROM FAT_VENDEDOR FAV WHERE FAV.EMPRESA = ate.EMPRESA AND FAV.REVENDA = ate.REVENDA AND FAV.VENDEDOR = ate.Vendedor) NomeVendedor,
                            ATE.PLACA PlacaCliente, ATE.MODELO ModeloVeiculo, (SELECT VMO.DES_MODELO FROM VEI_MODELO VMO WHERE VMO.EMPRESA = ate.EMPRESA AND VMO.MODELO = ate.MODELO) DescricaoModeloVeiculo,
                            (select NOME from FAT_CLIENTE where CLIENTE = DAD.TRANSPORTADOR) NomeTransportadora, CAC.ORDER_ID_AUTO_BUSCA OrderIdAutoBusca from CAC_CONTATO CAC";

                // Both branches outer-join the same tables (VEND, DAD and ATE) and keep CLI, DEP
                // and ROM inner. A missing seller, additional data or attendance therefore leaves
                // those columns null instead of dropping the row, while a missing customer or
                // department drops it.
                if (DbContext.IsOracle())
                {
                    SqlSelecao += @", FAT_CLIENTE CLI, FAT_VENDEDOR VEND, PEC_ROMANEIO ROM, GER_DEPARTAMENTO DEP,
                            FAT_DADO_ADICIONAL DAD, OFI_ATENDIMENTO ATE " + SqlWhereSelecionaDados() + @" and CAC.EMPRESA = ROM.EMPRESA
                            and CAC.REVENDA = ROM.REVENDA and ROM.SOLICITANTE = VEND.USUARIO(+) and CAC.EMPRESA = DAD.EMPRESA(+) and CAC.REVENDA = DAD.REVENDA(+) and CAC.CONTATO = DAD.CONTATO(+) and DEP.EMPRESA = CAC.EMPRESA
                            and DEP.REVENDA = CAC.REVENDA and DEP.DEPARTAMENTO = CAC.DEPARTAMENTO and CAC.CLIENTE = CLI.CLIENTE and CAC.CONTATO = ROM.CONTATO and CAC.EMPRESA = ATE.EMPRESA(+) and CAC.REVENDA = ATE.REVENDA(+) and CAC.CONTATO = ATE.CONTATO(+)";
                }
                else
                {
                    // The filter has to come after the LEFT OUTER JOIN on ROM, because its where
                    // keyword closes the FROM list. The and conditions that follow then tie ROM,
                    // DEP and CLI to the contact.
                    SqlSelecao += @" LEFT OUTER JOIN FAT_DADO_ADICIONAL DAD ON (CAC.EMPRESA = DAD.EMPRESA) 
                            AND (CAC.REVENDA = DAD.REVENDA) AND (CAC.CONTATO = DAD.CONTATO) 
                            LEFT OUTER JOIN OFI_ATENDIMENTO ATE ON (CAC.EMPRESA = ATE.EMPRESA
                            and CAC.REVENDA = ATE.REVENDA and CAC.CONTATO = ATE.CONTATO), 
                            FAT_CLIENTE CLI, GER_DEPARTAMENTO DEP, PEC_ROMANEIO ROM 
                            LEFT OUTER JOIN FAT_VENDEDOR VEND ON ROM.SOLICITANTE = VEND.USUARIO " + SqlWhereSelecionaDados() + @"
                            and CAC.EMPRESA = ROM.EMPRESA
                            and CAC.REVENDA = ROM.REVENDA and DEP.EMPRESA = CAC.EMPRESA
                            and DEP.REVENDA = CAC.REVENDA and DEP.DEPARTAMENTO = CAC.DEPARTAMENTO and CAC.CLIENTE = CLI.CLIENTE and CAC.CONTATO = ROM.CONTATO";
                }
            }

            // The item passed with the query supplies the values for the colon-prefixed
            // parameters. A null result is rejected below, so callers never receive null from this
            // method.
            var transacoesRomaneio = DbContext.Obter<RomaneioPecaApolloModel>(SqlSelecao, item);

            if (transacoesRomaneio is null)
                throw new BeltaroException($"[Erro 2028] Não foram encontrados dados para impressão do formulário. Não é possível realizar a impressão.", HttpStatusCode.PreconditionFailed);

            return transacoesRomaneio;
        }

        /// <summary>
        /// The filter begins with where and ends with a space, so each caller can continue directly
        /// with and conditions. It returns only SQL text; the values are bound separately from the
        /// item.
        /// </summary>
        public string SqlWhereSelecionaDados()
        {
            return @" where ROM.ROMANEIO = :Romaneio
                            and ROM.EMPRESA = :Empresa
                            and ROM.REVENDA = :Revenda
                            and ROM.DIRECAO = :TipoTransacaoRomaneio ";
        }
    }
}
