/*
 * Reads and writes vehicle orders in VEI_PEDIDO, their link to proposals in VEI_PROPOSTA, and the
 * data the order screens need. The public PostVeiPedido checks the revenda's marca. For matching
 * marcas it reuses the proposal's order through AtualizaPedidoSelrozo, which may rewrite or
 * re-insert the row and record a CRM event. Otherwise it inserts a new row numbered by
 * BuscarNumeroProximoPedido. The flag UsaBaseModulo and the DbContextTransacao field, set by the
 * constructor taking a DbContext, decide whether the older write methods run through that
 * DbContext and transaction or through the Conexao singleton. IncluirPedido validates and then
 * inserts. AlterarPedido and ExcluirPedido open, commit and roll back their own transaction around
 * their steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Enums;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using System.Data.Common;
using System.Dynamic;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Veiculo.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.Utils.Model;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Two data paths sit side by side. The methods up to the Selrozo region mostly build SQL and
    /// run it through Conexao.GetInstance(), except where UsaBaseModulo routes writes to DbContext.
    /// The methods after that region pass named parameters to DbContext, often with an optional
    /// caller transaction.
    /// </summary>
    public class VeiPedidoModulo : BaseModulo, IVeiPedidoModulo
    {
        #region Propriedades
        /// <summary>
        /// True only after the constructor taking a DbContext. PutVeiPedido, GravaPedidoProposta
        /// and the private PostVeiPedido read it to choose between DbContext.Execute and
        /// Conexao.GetInstance().ManipulasiData. Lookups such as ObterPedidoProposta and
        /// BuscaProximoOrdemPedido use Conexao whatever its value.
        /// </summary>
        private bool UsaBaseModulo { get; set; }
        /// <summary>
        /// Transaction handed to the constructor, possibly null. The private PostVeiPedido passes
        /// it to both BuscarNumeroProximoPedido and the insert, so the number is read and the row
        /// written in the same transaction. PutVeiPedido and GravaPedidoProposta reuse it for their
        /// updates.
        /// </summary>
        private IDbTransaction DbContextTransacao { get; set; }

        #endregion

        #region Objetos

        /// <summary>
        /// Helper modules created with each instance. The listing methods use them:
        /// veiOpcionalModeloModulo in VerificarOpcionaisVeiculoPedido, and the other three to fill
        /// the reservation names in ObterInformacoesListaVeiConsultaVeiculoPedido.
        /// </summary>
        private readonly VeiOpcionalModeloModulo veiOpcionalModeloModulo = new VeiOpcionalModeloModulo();
        private readonly FatClienteModulo fatClienteModulo = new FatClienteModulo();
        private readonly FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();
        private readonly GerUsuarioModulo gerUsuarioModulo = new GerUsuarioModulo();

        #endregion

        #region Construtores
        /// <summary>
        /// With this constructor UsaBaseModulo stays false, so the flag-based write methods send
        /// their SQL through Conexao.GetInstance().ManipulasiData and DbContextTransacao stays
        /// null.
        /// </summary>
        public VeiPedidoModulo() : base() { }

        /// <summary>
        /// Routes the flag-based writes through the given context and optional transaction. A null
        /// transaction is allowed and is passed along as is to DbContext.Execute.
        /// </summary>
        public VeiPedidoModulo(IMelveLinDbContext _dbContext, IDbTransaction dbContextTransacao = null) : base(_dbContext)
        {
            UsaBaseModulo = true;
            DbContextTransacao = dbContextTransacao;
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Saves the order for a proposal, sets obj.Pedido and returns it. For a matching marca
        /// with obj.Pedido 0, proposta 15 and ForcaNovoPedido false, the order number is first read
        /// from proposal 15. If it is positive, AtualizaPedidoSelrozo checks it against obj. If it
        /// is still 0, a new row is inserted, with OrdemPedido computed first when Situacao is 0.
        /// With ForcaNovoPedido true the lookup and reuse are both skipped and a new row is always
        /// inserted.
        /// </summary>
        public int PostVeiPedido(VeiPedidoModel obj, int proposta, bool ForcaNovoPedido = false)
        {
            // Every failure inside, including the chassi-confirmed rejection thrown by
            // AtualizaPedidoSelrozo, reaches the caller as a plain Exception whose message is the
            // fixed prefix plus the inner message. The original exception type and stack are not
            // kept.
            try
            {
                //Selrozo possui regra para pedido. Seleciona veiculo vinculado na proposta e utiliza o mesmo pedido para todos os outros.
                if (CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(obj.Empresa, obj.RevendaOrigem), "TOYO|LX"))
                {
                    //Num "Proposta Futura" a proposta pode nao ter numero ainda. (Base não sincronizada)
                    //Usa o pedido digitado na tela de proposta futura
                    if (obj.Pedido <= 0 && proposta > 0 && !ForcaNovoPedido)
                        obj.Pedido = new VeiPropostaModulo().ObterPedidoDaProposta(obj.Empresa, obj.RevendaOrigem, proposta);

                    // A positive obj.Pedido can come from the caller or from the proposal lookup
                    // just above. Either way it is reused, and no new number is drawn unless the
                    // stored model or colors differ and that row is in situation 8.
                    if (obj.Pedido > 0 && !ForcaNovoPedido)
                        obj.Pedido = AtualizaPedidoSelrozo(obj, proposta);
                    else
                    {
                        // OrdemPedido is only recomputed for situation 0. For any other situation
                        // the insert stores whatever OrdemPedido the caller put on obj.
                        if (obj.Situacao == 0) //Solicitado
                            obj.OrdemPedido = BuscaProximoOrdemPedido(obj.Empresa, obj.RevendaOrigem, obj.Modelo);

                        // The private overload overwrites obj.Pedido with a fresh number. Any
                        // order found on the proposal is therefore dropped when ForcaNovoPedido is
                        // true.
                        obj.Pedido = PostVeiPedido(obj);
                    }
                }
                else
                {
                    // Marcas outside the check always get a new row. The proposta and
                    // ForcaNovoPedido arguments have no effect on this branch.
                    obj.Pedido = PostVeiPedido(obj);
                }

                // obj.Pedido has been set on every branch above, so the caller receives the number
                // of the row that was inserted or kept.
                return obj.Pedido;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao inserir/atualizar na tabela VEI_PEDIDO. " + ex.Message);
            }
        }

        /// <summary>
        /// Draws the next order number and inserts fifteen columns taken from obj: empresa, order,
        /// both colors, model, origin revenda, type, years, fuel, situation, ordering and the three
        /// dates. Columns not listed are left to the database.
        /// </summary>
        private int PostVeiPedido(VeiPedidoModel obj)
        {
            #region Valida e grava pedido
            // The number is the empresa's current maximum PEDIDO plus one. It is read through
            // DbContext.ExecuteScalar under DbContextTransacao, even when UsaBaseModulo is false
            // and the insert itself goes through Conexao.
            obj.Pedido = BuscarNumeroProximoPedido(obj.Empresa, DbContextTransacao);

            // Each :Name placeholder is bound to the obj property of the same name, so obj.Pedido
            // must already hold the new number before this runs.
            string sql = @"insert into VEI_PEDIDO ( EMPRESA, PEDIDO,   COR, COR_INTERNA, MODELO,  REVENDA_ORIGEM, TIPO_PEDIDO, ANO_FABRICACAO, ANO_MODELO, COMBUSTIVEL,  SITUACAO,  ORDEM_PEDIDO, DTA_PEDIDO, DTA_VALIDACAO, DTA_REVALIDACAO) values 
                                                          (:Empresa, :Pedido, :Cor, :CorInterna, :Modelo, :RevendaOrigem, :TipoPedido, :AnoFabricacao, :AnoModelo, :Combustivel, :Situacao, :OrdemPedido, :DtaPedido, :DtaValidacao, :DtaRevalidacao)";

            // The transaction only applies on the DbContext path. The Conexao path receives just
            // the SQL and the model.
            if (UsaBaseModulo)
                DbContext.Execute(sql, obj, DbContextTransacao);
            else
                Conexao.GetInstance().ManipulasiData<VeiPedidoModel>(sql, obj);

            return obj.Pedido;

            #endregion
        }

        /// <summary>
        /// Compares obj with the stored row for obj.Pedido. When model, external color and internal
        /// color all match, nothing is written and obj.Pedido is returned unchanged. When any of
        /// them differs, the order is reset to situation 0 and type F. The change is then saved
        /// either as an update or as a new row, and a CRM event with the old and new descriptions
        /// is written for the proposal's contact and ficha.
        /// </summary>
        private int AtualizaPedidoSelrozo(VeiPedidoModel obj, int proposta)
        {
            #region Valida e grava pedido
            //Dados do pedido 
            var pedidoSelrozo = ObterDadosPedidoSelrozo(obj.Empresa, obj.Pedido);

            // These are plain string comparisons, so a null on one side and an empty string on the
            // other also count as a change and lead to the rewrite below.
            if (obj.Modelo != pedidoSelrozo.Modelo || obj.Cor != pedidoSelrozo.Cor || obj.CorInterna != pedidoSelrozo.CorInterna)
            {
                //se o pedido esta com chassi confirmado, não pode trocar o modelo da proposta
                if (pedidoSelrozo.ChassiConfirmado.GetValueOrDefault('N') == 'S')
                    throw new Exception($"Pedido  [{obj.Pedido}], com Chassi Confirmado, não pode trocar o modelo/cor externa/interna. ");

                //outro modelo ou cor do pedido ja vinculado
                obj.Situacao = 0;
                // The stored OrdemPedido is kept by default. It is replaced only when the model
                // itself changes, since the ordering sequence is counted per model family in
                // BuscaProximoOrdemPedido.
                obj.TipoPedido = "F"; //Firm Order
                obj.OrdemPedido = pedidoSelrozo.OrdemPedido;

                //Se trocou o Modelo, busca a nova ordem do pedido para a revenda
                if (obj.Modelo != pedidoSelrozo.Modelo)
                    obj.OrdemPedido = BuscaProximoOrdemPedido(obj.Empresa, obj.RevendaOrigem, obj.Modelo);

                // When the stored row is in situation 8, the change is written as a brand new row
                // with a new number, and obj.Pedido now holds that number. In any other situation
                // the same row is updated in place.
                if (pedidoSelrozo.Situacao == 8)
                {
                    obj.Pedido = PostVeiPedido(obj);
                }
                else
                {
                    // Clearing these makes PutVeiPedido write NULL to CHASSI and PEDIDO_FABRICA,
                    // so the rewritten order no longer carries the previous chassi or factory
                    // order number.
                    obj.Chassi = null;
                    obj.PedidoFabrica = null;
                    PutVeiPedido(obj);
                }

                #region Grava evento no CRM

                // Descriptions are read for both the old and the new values before the CRM text is
                // built, so the event records what changed. The old values come from pedidoSelrozo,
                // which is read before any write.
                var veiModeloModulo = new MelveLin.Veiculo.Modulo.VeiModeloModulo();
                var veiCorModulo = new VeiCorModulo();

                var DesModeloAntigo = veiModeloModulo.ObterDescricaoModelo(pedidoSelrozo.Empresa, pedidoSelrozo.Modelo);
                var CorAntiga = veiCorModulo.ObterDescricaoVeiCor(pedidoSelrozo.Empresa, pedidoSelrozo.Cor);
                var CorInternaAntiga = veiCorModulo.ObterDescricaoVeiCorInterna(pedidoSelrozo.Empresa, pedidoSelrozo.CorInterna);

                var DesModeloNovo = veiModeloModulo.ObterDescricaoModelo(obj.Empresa, obj.Modelo);
                var CorNova = veiCorModulo.ObterDescricaoVeiCor(obj.Empresa, obj.Cor);
                var CorInternaNova = veiCorModulo.ObterDescricaoVeiCorInterna(obj.Empresa, obj.CorInterna);

                // obj.Pedido in this text is the number after the write. On the situation-8 path
                // that is the newly inserted order, not the one that was read.
                var Texto = $"Alteração de Modelo/Cor do Pedido:{obj.Pedido} da Empresa:{obj.Empresa}, Revenda:{obj.RevendaOrigem}. *** ANTERIOR Mod.:{DesModeloAntigo} e Cor Ext./Int.:{CorAntiga}/{CorInternaAntiga}. *** NOVO Mod.:{DesModeloNovo} e Cor Ext./Int.:{CorNova}/{CorInternaNova}.";

                // The proposal's contact, and below the ficha found from that contact, identify
                // where the CRM activity and the event text are recorded.
                int Contato = new VeiPropostaModulo().ObterContatoDaProposta(obj.Empresa, obj.RevendaOrigem, proposta);


                long Ficha = new CacFichaModulo().ObterFichaPeloContato(obj.Empresa, obj.RevendaOrigem, Contato);

                //** Atualizar o follow para estação desistiu do produto.  Ficha, revenda atendida, dta atividade 
                new CacAtividadeModulo().GeraEventoFluxoShowRoom(obj.Empresa, obj.RevendaOrigem, Ficha, Contato, DateTime.Now, null);

                // The event text built above is passed to GravaEventoFirmOrder together with the
                // contact and ficha found for the proposal.
                var firmOrderModulo = new FirmOrderModulo();

                firmOrderModulo.GravaEventoFirmOrder(obj.Empresa, obj.RevendaOrigem, Contato, Ficha, Texto);

                #endregion
            }
            #endregion
            // The value is unchanged when nothing differed, the new number after the situation-8
            // insert, or the same number after the update.
            return obj.Pedido;
        }

        /// <summary>
        /// Returns the next ordering position for a model within a revenda. It takes the highest
        /// ORDEM_PEDIDO among type F orders of the same empresa and origin revenda whose model is
        /// in the same VEI_MODELO family as modelo, leaving out situations 8 and 9, and adds one.
        /// If those orders hold positions 1, 2 and 5, the result is 6. A result of zero or less
        /// becomes 1.
        /// </summary>
        public int BuscaProximoOrdemPedido(int empresa, int revenda, string modelo)
        {
            //##Selrozo: Obtem a OrdemPedido para saber em qual ordem o pedido sera enviado para a Selrozo
            var sql = $@"select max(coalesce(VP.ORDEM_PEDIDO, 0)) + 1 OrdemPedido
	                          from VEI_PEDIDO VP
	                    inner join VEI_MODELO VM on (VM.EMPRESA = VP.EMPRESA
	  			                    		and  VM.MODELO = VP.MODELO)
	                         where VP.SITUACAO not in (8, 9)
	                           and VP.TIPO_PEDIDO = 'F'
	                           and VP.EMPRESA = {empresa}
                               and VP.REVENDA_ORIGEM = {revenda}
	                           and VM.FAMILIA in (select VM2.FAMILIA from VEI_MODELO VM2 
                                                   where VM2.EMPRESA = {empresa} 
                                                     and VM2.MODELO = '{modelo?.Replace("'", "''")}')";

            // Runs through Conexao and not through DbContextTransacao. Rows written under that
            // transaction are only counted here if this connection can see them.
            var ordemPedido = Conexao.GetInstance().GetScalar<int>(sql);

            // The guard makes 1 the starting position when the scalar comes back as 0 or lower.
            return ordemPedido <= 0 ? 1 : ordemPedido;
        }

        /// <summary>
        /// Updates an existing order by EMPRESA and PEDIDO, writing colors, chassi, factory order
        /// number, model, type, years, fuel, situation, the three dates and ordering from obj.
        /// REVENDA_ORIGEM and the other columns are not touched. A key that matches no row is not
        /// reported.
        /// </summary>
        public void PutVeiPedido(VeiPedidoModel obj)
        {
            try
            {
                //#Selrozo #332074 - Alterando o modelo/cor quando pedido esta ENVIADO
                string sql = @"update VEI_PEDIDO set COR = :Cor,
                                                     COR_INTERNA = :CorInterna,
                                                     CHASSI = :Chassi,
                                                     PEDIDO_FABRICA = :PedidoFabrica,
                                                     MODELO = :Modelo, 
                                                     TIPO_PEDIDO = :TipoPedido, 
                                                     ANO_FABRICACAO = :AnoFabricacao,
                                                     ANO_MODELO = :AnoModelo,
                                                     COMBUSTIVEL = :Combustivel,
                                                     SITUACAO = :Situacao,
                                                     DTA_PEDIDO = :DtaPedido,
                                                     DTA_VALIDACAO = :DtaValidacao,
                                                     DTA_REVALIDACAO = :DtaRevalidacao,
                                                     ORDEM_PEDIDO = :OrdemPedido
                                where EMPRESA = :Empresa 
                                  and PEDIDO = :Pedido";

                if (UsaBaseModulo)
                    DbContext.Execute(sql, obj, DbContextTransacao);
                else
                    Conexao.GetInstance().ManipulasiData<VeiPedidoModel>(sql, obj);

            }
            catch (Exception ex)
            {
                // Both execution paths end here on error, with the fixed prefix added to the inner
                // message.
                throw new Exception("Falha ao atualizar na tabela VEI_PEDIDO. " + ex.Message);
            }
        }

        /// <summary>
        /// Stores the order number on one proposal identified by empresa, revenda and proposta. The
        /// small model only exists to supply the four named parameters.
        /// </summary>
        public void GravaPedidoProposta(int empresa, int revenda, int proposta, int pedido)
        {
            var veiPedido = new GravaPedidoPropostaModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Proposta = proposta,
                Pedido = pedido
            };

            try
            {
                string sql = @"update VEI_PROPOSTA set PEDIDO = :Pedido
                                where EMPRESA = :Empresa 
                                  and REVENDA = :Revenda
                                  and PROPOSTA = :Proposta";

                if (UsaBaseModulo)
                    DbContext.Execute(sql, veiPedido, DbContextTransacao);
                else
                    Conexao.GetInstance().ManipulasiData<GravaPedidoPropostaModel>(sql, veiPedido);

            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao atualizar o PEDIDO na tabela VEI_PROPOSTA. " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the proposal's PEDIDO, with NULL read as 0 by the coalesce. When no proposal
        /// matches, Rows[0] throws and the error comes back wrapped with the fixed message.
        /// </summary>
        public int ObterPedidoProposta(int empresa, int revenda, int proposta)
        {
            try
            {
                string sqlCommand = "select coalesce(PEDIDO,0) "
                                     + "  from VEI_PROPOSTA "
                                     + " where EMPRESA = " + empresa.ToString()
                                     + "   and REVENDA = " + revenda.ToString()
                                     + "   and PROPOSTA = " + proposta.ToString();

                DataSet dsRetorno = Conexao.GetInstance().GetData(sqlCommand);

                // The first column of the first row is turned into text and then into an int by
                // the ToInt extension.
                return dsRetorno.Tables[0].Rows[0][0].ToString().ToInt();
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao localizar o PEDIDO na tabela VEI_PROPOSTA. " + ex.Message);
            }

        }

        /// <summary>
        /// Returns SITUACAO for one order. A missing order makes Rows[0] throw, which is wrapped
        /// with the fixed message. A NULL situation is handed to ToInt as an empty string.
        /// </summary>
        public int ObterPedidoSituacao(int Empresa, int Pedido)
        {
            try
            {
                string sqlCommand = "select SITUACAO "
                                     + "  from VEI_PEDIDO "
                                     + " where EMPRESA = " + Empresa.ToString()
                                     + "   and PEDIDO = " + Pedido.ToString();

                DataSet dsRetorno = Conexao.GetInstance().GetData(sqlCommand);

                return dsRetorno.Tables[0].Rows[0][0].ToString().ToInt();
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao localizar a Situação do Pedido na tabela VEI_PEDIDO. " + ex.Message);
            }

        }

        /// <summary>
        /// True only when ObterPedidoSituacao returns 8. Every other value gives false, and a
        /// missing order propagates the exception from that method.
        /// </summary>
        public bool PedidoCancelado(int Empresa, int Pedido)
        {
            if (ObterPedidoSituacao(Empresa, Pedido) == 8)
                return true;
            return false;

        }

        /// <summary>
        /// Returns the full row with every column. When nothing matches, the "Pedido não
        /// encontrado." exception thrown inside is caught by the same handler, so the caller sees
        /// it after the fixed prefix.
        /// </summary>
        public DataRow GetVeiPedidoCompleto(int Empresa, int Pedido)
        {
            try
            {
                string sql = $@" select * 
                                    from VEI_PEDIDO
                                    where EMPRESA = {Empresa}
                                    and PEDIDO = {Pedido}";

                DataTable dtDados = Conexao.GetInstance().GetData(sql).Tables[0];

                if (dtDados.Rows.Count > 0)
                    return dtDados.Rows[0];
                else
                    throw new Exception("Pedido não encontrado.");
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao buscar dados da tabela VEI_PEDIDO. " + ex.Message);
            }

        }

        /// <summary>
        /// Reads the order linked to a proposal, starting from the proposal and its vehicle. When
        /// the proposal has no order yet, or order fields are NULL, model, color, years and fuel
        /// fall back to the proposal vehicle's values, TipoPedido falls back to F and Situacao to
        /// 0. The filter uses empresa and proposta only, without revenda.
        /// </summary>
        public VeiPedidoModel GetVeiPedido(int empresa, int proposta)
        {
            try
            {
                string sql = $@"select VP.EMPRESA as Empresa,
                VP.PEDIDO Pedido,
                coalesce(VCOR.COR, VCOR1.COR) as Cor,
                coalesce(VCOR.DES_COR, VCOR1.DES_COR)  as DesCor,
                coalesce(VP.MODELO, VPV.MODELO) as Modelo,
                coalesce(VM.DES_MODELO, VM1.DES_MODELO) as DesModelo, 
                VP.ORDEM_PEDIDO as OrdemPedido,
                VP.DTA_PROGRAMADA as DtaProgramada,
                VP.DTA_PROVAVEL as DtaProvavel,
                VP.DTA_FATURA as DtaFatura,
               VP.REVENDA_ORIGEM as RevendaOrigem,
                GR.NOME_FANTASIA as NomeFantasia,
                coalesce(VP.TIPO_PEDIDO, 'F') as TipoPedido,
                coalesce(VP.ANO_FABRICACAO, VPV.ANO_FABRICA) as AnoFabricacao,
                coalesce(VP.ANO_MODELO, VPV.ANO_MODELO) as AnoModelo,
                coalesce(VP.COMBUSTIVEL, VPV.COMBUSTIVEL) as Combustivel,
                coalesce(VCOMB.DES_COMBUSTIVEL, VCOMB1.DES_COMBUSTIVEL) as DesCombustivel,
                coalesce(VP.SITUACAO, 0) as Situacao
           from VEI_PROPOSTA VPROP 
     inner join VEI_PROPOSTA_VEICULO VPV on (VPV.EMPRESA = VPROP.EMPRESA
                                            and VPV.REVENDA = VPROP.REVENDA
                                            and VPV.PROPOSTA = VPROP.PROPOSTA) 
      left join VEI_PEDIDO VP on(VP.EMPRESA = VPROP.EMPRESA
                                and VP.PEDIDO = VPROP.PEDIDO)
      left join VEI_COMBUSTIVEL VCOMB on(VCOMB.COMBUSTIVEL = VP.COMBUSTIVEL)
      left join VEI_COMBUSTIVEL VCOMB1 on(VCOMB1.COMBUSTIVEL = VPV.COMBUSTIVEL)
      left join VEI_MODELO VM on(VM.EMPRESA = VP.EMPRESA
                                 and VM.MODELO = VP.MODELO)
      left join VEI_MODELO VM1 on(VM1.EMPRESA = VPV.EMPRESA
                                  and VM1.MODELO = VPV.MODELO)
      left join VEI_COR VCOR on(VCOR.EMPRESA = VP.EMPRESA
                                and VCOR.COR = VP.COR)
      left join VEI_COR VCOR1 on(VCOR1.EMPRESA = VPV.EMPRESA
                                 and VCOR1.COR = VPV.COR)
      left join GER_REVENDA GR on(GR.EMPRESA = VP.EMPRESA
                                  and GR.REVENDA = VP.REVENDA_ORIGEM) 
          where VPROP.EMPRESA = {empresa.ToString()}
           and VPROP.PROPOSTA = {proposta.ToString()}";

                // Obter maps the columns by their aliases onto VeiPedidoModel. The null case is
                // handled by ObterTelaPedido.
                return Conexao.GetInstance().Obter<VeiPedidoModel>(sql);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao buscar na tabela VEI_PEDIDO. " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the order screen model from the proposal's order and the two fixed option lists.
        /// Any failure comes back wrapped with the fixed message.
        /// </summary>
        public TelaPedidoModel ObterTelaPedido(int empresa, int proposta)
        {
            try
            {
                var TelaPedido = new TelaPedidoModel()
                {
                    veiPedido = GetVeiPedido(empresa, proposta),
                    ListTipoPedido = ComboboxTipoPedido(),
                    ListSituacao = ComboboxSituacaoPedido()
                };

                // The screen always receives an order object. It is empty when the proposal query
                // found nothing.
                if (TelaPedido.veiPedido == null)
                    TelaPedido.veiPedido = new VeiPedidoModel();

                return TelaPedido;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao buscar na tabela VEI_PEDIDO. " + ex.Message);
            }
        }

        /// <summary>
        /// Fills the dates on the Datas object it was given and returns that same object. Both
        /// validation dates are cleared first and DtaPedido defaults to now. Only when the
        /// revenda's Marca equals "TOYO" and the configured number of days for the model is
        /// positive are they set. With 30 days, DtaValidacao becomes DtaPedido plus 30 days and
        /// DtaRevalidacao becomes DtaPedido.
        /// </summary>
        public PedidoDtasValRev ObterDatasValidacao(int Empresa, int Revenda, string Modelo, PedidoDtasValRev Datas)
        {
            var gerRevendaModulo = new GerRevendaModulo(Empresa, Revenda);

            Datas.DtaValidacao = null;
            Datas.DtaRevalidacao = null;

            if (Datas.DtaPedido == null)
                Datas.DtaPedido = DateTime.Now;

            // This is an exact string comparison on GerRevendaModulo.Marca, unlike the other marca
            // checks in this class, which go through CNPMarcas.VerificaMarca.
            if (gerRevendaModulo.Marca == "TOYO")
            {
                var diasValidade = new ToyParametroRevalidacaoModulo().ObterDiasValidade(Empresa, Revenda, Modelo);

                if (diasValidade > 0)
                {
                    Datas.DtaValidacao = ((DateTime)Datas.DtaPedido).AddDays(diasValidade);
                    Datas.DtaRevalidacao = Datas.DtaPedido;
                }
            }

            return Datas;
        }

        /// <summary>
        /// Fixed list of the five order type codes with their labels. F is the type that
        /// AtualizaPedidoSelrozo sets and that BuscaProximoOrdemPedido counts.
        /// </summary>
        public List<TipoPedidoModel> ComboboxTipoPedido()
        {
            return new List<TipoPedidoModel>
            {
                new TipoPedidoModel("N", "Normal"),
                new TipoPedidoModel("R", "Reserva"),
                new TipoPedidoModel("E", "Extra"),
                new TipoPedidoModel("I", "Internet"),
                new TipoPedidoModel("F", "Firm Order"),
            };
        }

        /// <summary>
        /// Fixed list of situations 0 to 6. The values 8 and 9, which other methods here write and
        /// filter on, are not offered.
        /// </summary>
        public List<SituacaoPedidoModel> ComboboxSituacaoPedido()
        {
            return new List<SituacaoPedidoModel>
            {
                new SituacaoPedidoModel(0, "Solicitado"),
                new SituacaoPedidoModel(1, "Encaminhado"),
                new SituacaoPedidoModel(2, "Faturado"),
                new SituacaoPedidoModel(3, "Implantado"),
                new SituacaoPedidoModel(4, "Lista Espera"),
                new SituacaoPedidoModel(5, "Cancelado"),
                new SituacaoPedidoModel(6, "Encerrado")
            };
        }

        #region Selrozo

        /// <summary>
        /// Reads the stored fields that AtualizaPedidoSelrozo compares and checks: model, both
        /// colors, situation, chassi confirmation and ordering. It runs through Conexao outside
        /// DbContextTransacao.
        /// </summary>
        private DadosPedidoSelrozoModel ObterDadosPedidoSelrozo(int Empresa, int Pedido)
        {
            var sql = $@"select VP.EMPRESA,
                                   VP.PEDIDO,
                                   VP.SITUACAO,
                                   VP.MODELO,
                                   VP.COR,
                                   VP.COR_INTERNA as CorInterna,
                                   VP.CHASSI_CONFIRMADO as ChassiConfirmado,
                                   VP.CHASSI,
                                   VP.DTA_VALIDACAO as DtaValidacao,
                                   VP.DTA_REVALIDACAO as DtaRevalidacao,
                                   VP.ORDEM_PEDIDO AS OrdemPedido
                              from VEI_PEDIDO VP
                             where VP.EMPRESA = {Empresa}
                               and VP.PEDIDO = {Pedido}";

            return Conexao.GetInstance().Obter<DadosPedidoSelrozoModel>(sql);
        }

        /// <summary>
        /// Private mapping target for ObterDadosPedidoSelrozo. The property names match the aliases
        /// or column names of that query.
        /// </summary>
        private class DadosPedidoSelrozoModel
        {
            public int Empresa { get; set; }
            public int Pedido { get; set; }
            public int Situacao { get; set; }
            public string Modelo { get; set; }
            public string Cor { get; set; }
            public string CorInterna { get; set; }
            /// <summary>
            /// Nullable char, so a NULL column can be told apart from 'N'. AtualizaPedidoSelrozo
            /// reads a null as 'N'.
            /// </summary>
            public char? ChassiConfirmado { get; set; }
            public string Chassi { get; set; }
            public DateTime? DtaValidacao { get; set; }
            public DateTime? DtaRevalidacao { get; set; }
            public int OrdemPedido { get; set; }
        }

        #endregion

        

        /// <summary>
        /// The input filter is converted into a parameter object after Modelo and Cor get their %
        /// wrapping, so the LIKE parameters match partial descriptions. Only
        /// situações 0 and 1 are listed.
        /// </summary>
        public List<VeiConsultaVeiculoModel> ObterListaVeiConsultaVeiculoInclusaoPedido(VeiFiltroConsultaVeiculoModel filtro, IDbTransaction transaction = null)
        {
            // Formata os campos 
            if (!string.IsNullOrEmpty(filtro.Modelo))
                filtro.Modelo = "%" + filtro.Modelo + "%";

            if (!string.IsNullOrEmpty(filtro.Cor))
                filtro.Cor = "%" + filtro.Cor + "%";

            // The expandable parameter object is built after the % wrapping, so the :Modelo and
            // :Cor values it carries already include the wildcards.
            dynamic parametro = CNPUtils.GetExpandibleObject(filtro);


            // Implicit inner joins to VEI_COR and VEI_MODELO drop orders whose color or model has
            // no matching row. The category join is outer, so a missing category only leaves those
            // fields empty.
            string sql = $@"  select
                          ped.EMPRESA Empresa, 
                          ped.REVENDA_ORIGEM RevendaOrigem, 
                          ped.pedido Pedido, 
                          ped.cor Cor, 
                          cve.des_cor DesCor, 
                          cat.CATEGORIA_VEICULO Categoria, 
                          cat.des_categoria_veiculo DesCategoria, 
                          ped.modelo Modelo, 
                          mod.des_modelo DesModelo, 
                          ped.ano_fabricacao AnoFabricacao, 
                          ped.ano_modelo AnoModelo, 
                          ped.opcionais Opcionais, 
                          ped.combustivel Combustivel, 
                          ped.acabamento Acabamento, 
                          ped.dta_provavel DataProvavel, 
                          ped.dta_programada DataProgramada, 
                          ped.pedido_fabrica PedidoFabrica, 
                          ped.dta_Fim_reserva DataFimReserva, 
                          ped.observacao_reserva ObservacaoReserva, 
                          coalesce(ped.cliente_reserva, 0) ClienteReserva, 
                          ped.empresa EmpresaVendedorReserva, 
                          ped.revenda_reserva RevendaVendedorReserva, 
                          ped.vendedor_reserva VendedorReserva 
                         
                          from 
                          VEI_PEDIDO ped, 
                          VEI_COR cve, 
                          VEI_MODELO mod 
                          left outer join VEI_CATEGORIA_VEICULO cat on 
                             (mod.empresa   = cat.empresa 
                          and mod.categoria_veiculo = cat.categoria_veiculo) 
                          where ped.empresa   = mod.empresa 
                          and ped.modelo    = mod.modelo 
                          and ped.empresa   = cve.empresa 
                          and ped.cor       = cve.cor 
                          and ped.situacao  in (0,1) ";

            // With no EmpresaRevenda text, the filter is only by empresa through the
            // :FiltroEmpresa list. Otherwise a combined empresa and origin-revenda clause is built
            // from filtro.FiltroRevenda.
            if (string.IsNullOrEmpty(filtro.EmpresaRevenda))
                sql += $"and ped.empresa  in (:FiltroEmpresa) ";
            else
            {
                var empresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(filtro.FiltroRevenda, "ped.EMPRESA", " ped.REVENDA_ORIGEM", parametro);
                sql += $" and ({empresaRevenda.Command})";
                // From here on the object returned by the helper is the one bound to the query.
                // Modelo, Cor, AnoInicial and AnoFinal are therefore read from it.
                parametro =  empresaRevenda.Parameter;
            }
                

            if (!string.IsNullOrEmpty(filtro.Modelo))
                sql += "  and mod.des_modelo like :Modelo ";

            if (!string.IsNullOrEmpty(filtro.Cor))
                sql += "  and cve.des_cor like :Cor ";

            // Both years give an inclusive range. Only the initial year, or only the final year,
            // gives an exact match on that single year. Values of 0 or less are treated as not
            // set.
            if (filtro.AnoInicial > 0 && filtro.AnoFinal > 0)
                sql += $" and ped.ano_modelo between :AnoInicial and :AnoFinal ";
            else if (filtro.AnoInicial > 0)
                sql += $" and ped.ano_modelo = :AnoInicial ";
            else if (filtro.AnoFinal > 0)
                sql += $" and ped.ano_modelo = :AnoFinal ";

            // Runs on DbContext with the optional caller transaction.
            return DbContext.ObterLista<VeiConsultaVeiculoModel>(sql, parametro, transaction);
        }

        /// <summary>
        /// Returns true when no optionals are requested. Otherwise it appends "000000" to the list
        /// the caller passed in, which changes that list, and returns true only when the lookup for
        /// this order and model returns at least one optional.
        /// </summary>
        public bool VerificarOpcionaisVeiculoPedido(List<string> opcionais, int empresa, int pedido, string modelo)
        {
            bool retorno = true;

            if (opcionais.Any())
            {
                opcionais.Add("000000");
                retorno = false;
                var opc = veiOpcionalModeloModulo.ObterOpcionaisVeiculoPorPedidoModelo(empresa, pedido, modelo, opcionais);

                if (opc.Any())
                {
                    retorno = true;
                }
            }

            return retorno;
        }

        /// <summary>
        /// Lists the orders from ObterListaVeiConsultaVeiculoInclusaoPedido that pass the optionals
        /// check, and fills each one's description, reservation names, reserved flag, new/used flag
        /// and origin before adding it. The filter object is passed on and is changed by the %
        /// wrapping in that method.
        /// </summary>
        public List<VeiConsultaVeiculoModel> ObterInformacoesListaVeiConsultaVeiculoPedido(VeiFiltroConsultaVeiculoModel filtro)
        {
            List<VeiConsultaVeiculoModel> listaConsultaVeiculo = new List<VeiConsultaVeiculoModel>();

            foreach (var item in ObterListaVeiConsultaVeiculoInclusaoPedido(filtro))
            {
                if (VerificarOpcionaisVeiculoPedido(filtro.ListaOpcionais(), item.Empresa, item.Pedido, item.Modelo))
                {
                    // This is a verbatim interpolated string, so the line breaks and indentation
                    // spaces between the parts become part of DesVeiculo.
                    item.DesVeiculo = (string)$@"{item.DesModelo} 
                                         Número do Pedido: {item.Pedido}/{item.PedidoFabrica}
                                         Data Programada: {item.DataProgramada}
                                         Data Provável: {item.DataProvavel}";

                    // The list query coalesces CLIENTE_RESERVA to 0, so this cast receives 0 for
                    // orders with no reservation.
                    item.NomeClienteReserva = fatClienteModulo.ObterClienteNome((int)item.ClienteReserva);
                    // The seller is only looked up when empresa, revenda and seller code are all
                    // present. If that lookup returns null, the seller name and user are left
                    // unset.
                    if (item.VendedorReserva != null && item.EmpresaVendedorReserva != null && item.RevendaVendedorReserva != null)
                    {
                        FatUsuarioVendedorModel fatUsuarioVendedorModel = fatVendedorModulo.ObterUsuarioVendedor((int)item.EmpresaVendedorReserva, (int)item.RevendaVendedorReserva, (int)item.VendedorReserva);

                        if(fatUsuarioVendedorModel != null)
                        {
                            item.NomeVendedorReserva = fatUsuarioVendedorModel.Nome;
                            item.UsuarioReserva = fatUsuarioVendedorModel.Usuario;
                        }
                    }

                    // UsuarioReserva only gets a value from the seller lookup above, so the user
                    // name is only filled when a seller user was found.
                    if(item.UsuarioReserva != null)
                    {
                        GerUsuarioBcoDadosModel gerUsuarioBcoDadosModel = gerUsuarioModulo.ObterRegistroGerUsuario(new GerUsuarioBaseModel() { Usuario = (int)item.UsuarioReserva });

                        if (gerUsuarioBcoDadosModel != null)
                        {
                            item.NomeUsuarioReserva = gerUsuarioBcoDadosModel.Nome;
                        }
                    }

                    // ClienteReserva arrives coalesced to 0 from the query, so for these rows
                    // whether the Sim flag is set comes down to VendedorReserva being present.
                    if (item.ClienteReserva != null && item.VendedorReserva != null)
                    {
                        item.Reservado = EnumSimNao.Sim.ObterDescricao().ToChar();

                    }

                    // Every order listed here is marked as new, with origin "PEDIDO", whether or
                    // not it is reserved.
                    item.NovoUsado = EnumNovoUsado.Novo.ObterDescricao().ToChar();
                    item.Origem = "PEDIDO";

                    listaConsultaVeiculo.Add(item);
                }
            }
            return listaConsultaVeiculo;
        }

        /// <summary>
        /// Lists orders for the screen filter within one empresa, ordered by model description, and
        /// throws a 412 BeltaroException when nothing matches. The color join is inner, so orders
        /// without a VEI_COR row are left out. Client and model joins are outer.
        /// </summary>
        public List<VeiTelaPedidoModel> ObterDadosTelaPedido(VeiFiltroPedidoModel filtro, IDbTransaction transaction = null)
        {
            //Formatando os campos do filtro
            if (!string.IsNullOrEmpty(filtro.DesModelo))
                filtro.DesModelo = "%" + filtro.DesModelo + "%";

            string Command = @"SELECT 
	                      MOD.DES_MODELO DesModelo,
                          VEI.MODELO Modelo,
	                      VEI.PEDIDO Pedido,
	                      VEI.ORDEM_PEDIDO OrdemPedido,
	                      VEI.TIPO_PEDIDO TipoPedido,
	                      VCOR.DES_COR DesCor,
                          VEI.COR Cor,
	                      CLI.NOME NomeCliente,
	                      VEI.SITUACAO Situacao,
	                      VEI.PEDIDO_FABRICA PedidoFabrica,
	                      VEI.DTA_PROGRAMADA DataProgramada,
	                      VEI.DTA_PROVAVEL DataProvavel,
	                      VEI.DTA_FATURA DataFatura,
	                      VEI.DTA_PEDIDO DataEntradaSaida,
	                      VEI.REVENDA_ORIGEM RevendaOrigem
                          FROM VEI_PEDIDO VEI 
	                      INNER JOIN VEI_COR VCOR on VCOR.EMPRESA = VEI.EMPRESA AND VCOR.COR = VEI.COR
		                  LEFT JOIN FAT_CLIENTE CLI on CLI.CLIENTE = VEI.CLIENTE_RESERVA 
                          LEFT OUTER JOIN VEI_MODELO MOD ON (MOD.EMPRESA = VEI.EMPRESA)and (MOD.MODELO = VEI.MODELO)  
					    WHERE VEI.EMPRESA = :Empresa ";

            // The revenda list is passed through SQLHigenizaInParametroInt and written directly
            // into the IN clause, not bound as a parameter.
            if (!string.IsNullOrEmpty(filtro.Revendas))
                Command += " AND VEI.REVENDA_ORIGEM in (" + CNPUtils.SQLHigenizaInParametroInt(filtro.Revendas, nameof(filtro.Revendas)) + ") ";

            // The remaining optional filters are bound from filtro by name when the statement
            // runs, so each :Name must match a filtro property.
            if (filtro.Pedido != null)
                Command += " AND VEI.PEDIDO  = :Pedido ";

            if (!string.IsNullOrEmpty(filtro.PedidoFabrica))
                Command += " AND VEI.PEDIDO_FABRICA = :PedidoFabrica ";

            if (!string.IsNullOrEmpty(filtro.Modelo))
                Command += " AND VEI.MODELO = :Modelo ";

            if (!string.IsNullOrEmpty(filtro.DesModelo))
            {
                filtro.DesModelo = "%" + filtro.DesModelo + "%";
                Command += " AND MOD.DES_MODELO like :DesModelo ";
            }

            // The block is only added when Cor is non-empty, so the null branch inside the
            // condition does not apply at that point.
            if (!string.IsNullOrEmpty(filtro.Cor))
                Command += " AND (:Cor is null or VEI.COR = :Cor)  ";

            if (!string.IsNullOrEmpty(filtro.TiposPedido))
            {
                // Each comma-separated type is trimmed of spaces and surrounding quotes, has inner
                // quotes doubled, and is quoted again. The input "N, 'R'" becomes 'N','R'.
                var tiposPedido = string.Join(",", filtro.TiposPedido.Split(',').Select(t => "'" + t.Trim().Trim('\'').Replace("'", "''") + "'"));
                Command += " AND VEI.TIPO_PEDIDO IN (" + tiposPedido + ") ";
            }

            // Same handling as the revenda list: the values are passed through
            // SQLHigenizaInParametroInt and placed into the IN clause as text.
            if (!string.IsNullOrEmpty(filtro.Situacoes))
                Command += " AND VEI.SITUACAO IN (" + CNPUtils.SQLHigenizaInParametroInt(filtro.Situacoes, nameof(filtro.Situacoes)) + ") ";

            Command += " ORDER BY MOD.DES_MODELO ";

            var results = DbContext.ObterLista<VeiTelaPedidoModel>(Command, filtro, transaction);
            // An empty result is reported as a 412 BeltaroException instead of returning an empty
            // list.
            if (!results.Any())
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);

            return results;

        }

        /// <summary>
        /// Returns the optionals recorded for an order. Only rows whose model and optional also
        /// exist in vei_opcional_modelo and vei_opcional are included, because all three tables are
        /// inner joined.
        /// </summary>
        public List<VeiOpcionalPedidoModel> ObterOpcionaisPedido(int empresa, int pedido, IDbTransaction transaction = null)
        {
            var sql = @"select m.OPCIONAL_PUB OpcionalPub,
                               o.DES_OPCIONAL DesOpcional,
                               p.OPCIONAL Opcional
                        from vei_pedido_opcional p, vei_opcional_modelo m, vei_opcional o
                        where p.EMPRESA  = m.EMPRESA
                        and   p.MODELO   = m.MODELO
                        and   p.OPCIONAL = m.OPCIONAL
                        and   m.OPCIONAL = o.OPCIONAL
                        and   p.EMPRESA  = :empresa
                        and   p.PEDIDO   = :pedido";

            var parametro = new { empresa, pedido };
            return DbContext.ObterLista<VeiOpcionalPedidoModel>(sql, parametro, transaction);
        }

        /// <summary>
        /// Lists every proposal of the empresa that points at this order, with each proposal's
        /// situation. The revenda is not part of the filter.
        /// </summary>
        public List<VeiPropostaPedidoModel> ObterPropostasVinculadasPedido(int empresa, int pedido, IDbTransaction transaction = null)
        {
            var sql = @"select PROPOSTA Proposta,
                               SITUACAO Situacao 
                        from vei_proposta
                        where EMPRESA  = :empresa
                        and   PEDIDO   = :pedido";

            var parametro = new { empresa, pedido };
            return DbContext.ObterLista<VeiPropostaPedidoModel>(sql, parametro, transaction);
        }

        /// <summary>
        /// Returns a reservation model that only has its phone fields filled, taken from the
        /// reserving client's contact data. With no ClienteReserva the model comes back empty.
        /// </summary>
        public VeiReservaPedidoModel ObterDetalheReservaPedido(VeiReservaPedidoFiltroModel filtro, IDbTransaction transaction = null)
        {
            VeiReservaPedidoModel motor = new VeiReservaPedidoModel();

            // Caso exista um cliente reserva, popula o telefone do cliente
            if (filtro.ClienteReserva != null)
            {
                var dadosContato = new FatClienteModulo().ObterDadosContatoCliente(filtro.ClienteReserva.GetValueOrDefault());

                motor.DDDTelefone = dadosContato.DddTelefone;
                motor.Telefone = dadosContato.Telefone;
                motor.DDDCelular = dadosContato.DddCelular;
                motor.Celular = dadosContato.Celular;
                motor.Ramal = dadosContato.Ramal;
            }

            return motor;
        }

        /// <summary>
        /// Reads one order with its full set of columns for the edit screen, using named parameters
        /// and the optional caller transaction.
        /// </summary>
        public VeiDadosPedidoModel ObterDetalheDadosTelaPedido(int empresa, int pedido, IDbTransaction transaction = null)
        {
            string Command = @" SELECT EMPRESA Empresa,
						        PEDIDO Pedido,
						        COR Cor,
						        MODELO Modelo,
						        REVENDA_ORIGEM RevendaOrigem,
						        TIPO_PEDIDO TipoPedido,
						        ANO_FABRICACAO AnoFabricacao,
						        ANO_MODELO AnoModelo,
						        COMBUSTIVEL Combustivel,
						        ACABAMENTO Acabamento,
						        DTA_PROVAVEL DtaProvavel,
						        DTA_PROGRAMADA DtaProgramada,
						        DTA_FATURA DtaFatura,
						        PEDIDO_FABRICA PedidoFabrica,
						        REVENDA_NOTA_FISCAL RevendaNotaFiscal,
						        NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						        SERIE_NOTA_FISCAL SerieNotaFiscal,
						        TIPO_TRANSACAO TipoTransacao,
						        CONTADOR Contador,
						        REVENDA_RESERVA RevendaReserva,
						        CLIENTE_RESERVA ClienteReserva,
						        VENDEDOR_RESERVA VendedorReserva,
						        DTA_FIM_RESERVA DtaFimReserva,
						        OBSERVACAO_RESERVA ObservacaoReserva,
						        SITUACAO Situacao,
						        CHASSI Chassi,
						        TIPO_PEDIDO_GM TipoPedidoGm,
						        ORDEM_PRODUCAO OrdemProducao,
						        CABINA Cabina,
						        CAMBIO Cambio,
						        DIFERENCIAL Diferencial,
						        MOTOR Motor,
						        COR_INTERNA CorInterna,
						        COD_CHAVE CodChave,
						        DTA_PEDIDO DtaPedido,
						        DTA_LIBERACAO DtaLiberacao,
						        DTA_FUNILARIA DtaFunilaria,
						        DTA_MONTAGEM DtaMontagem,
						        PRIORIDADE Prioridade,
						        OPCIONAIS Opcionais,
						        VALOR_PED ValorPed,
						        OBSERVACAO Observacao,
						        VAL_PEDIDO ValPedido,
						        TIPO_CADASTRO TipoCadastro,
						        NRO_DN_PROPOSTA_VEIC NroDnPropostaVeic,
						        NOTA_FISCAL_LORNEREN NotaFiscalLorneren,
						        STATUS_TRANSFERENCIA StatusTransferencia,
						        DTA_FATURAMENTO_NOTA DtaFaturamentoNota,
						        ORDEM_PEDIDO OrdemPedido,
						        CHASSI_CONFIRMADO ChassiConfirmado,
						        DTA_VALIDACAO DtaValidacao,
						        DTA_REVALIDACAO DtaRevalidacao,
                                DTA_FIM_RESERVA DtaFimReserva
						       FROM VEI_PEDIDO 
						      WHERE EMPRESA = :empresa
						        AND PEDIDO = :pedido";

            var parametro = new { empresa, pedido};
            return DbContext.Obter<VeiDadosPedidoModel>(Command, parametro, transaction);
        }

        /// <summary>
        /// Returns every order of the empresa with all its columns, with no situation filter and no
        /// ordering.
        /// </summary>
        public List<VeiPedidoModel> ObterListaVeiPedido(int empresa, IDbTransaction transaction = null)
        {
            string Command = @"SELECT 
						EMPRESA Empresa,
						PEDIDO Pedido,
						COR Cor,
						MODELO Modelo,
						REVENDA_ORIGEM RevendaOrigem,
						TIPO_PEDIDO TipoPedido,
						ANO_FABRICACAO AnoFabricacao,
						ANO_MODELO AnoModelo,
						COMBUSTIVEL Combustivel,
						ACABAMENTO Acabamento,
						DTA_PROVAVEL DtaProvavel,
						DTA_PROGRAMADA DtaProgramada,
						DTA_FATURA DtaFatura,
						PEDIDO_FABRICA PedidoFabrica,
						REVENDA_NOTA_FISCAL RevendaNotaFiscal,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						REVENDA_RESERVA RevendaReserva,
						CLIENTE_RESERVA ClienteReserva,
						VENDEDOR_RESERVA VendedorReserva,
						DTA_FIM_RESERVA DtaFimReserva,
						OBSERVACAO_RESERVA ObservacaoReserva,
						SITUACAO Situacao,
						CHASSI Chassi,
						TIPO_PEDIDO_GM TipoPedidoGm,
						ORDEM_PRODUCAO OrdemProducao,
						CABINA Cabina,
						CAMBIO Cambio,
						DIFERENCIAL Diferencial,
						MOTOR Motor,
						COR_INTERNA CorInterna,
						COD_CHAVE CodChave,
						DTA_PEDIDO DtaPedido,
						DTA_LIBERACAO DtaLiberacao,
						DTA_FUNILARIA DtaFunilaria,
						DTA_MONTAGEM DtaMontagem,
						PRIORIDADE Prioridade,
						OPCIONAIS Opcionais,
						VALOR_PED ValorPed,
						OBSERVACAO Observacao,
						VAL_PEDIDO ValPedido,
						TIPO_CADASTRO TipoCadastro,
						NRO_DN_PROPOSTA_VEIC NroDnPropostaVeic,
						NOTA_FISCAL_LORNEREN NotaFiscalLorneren,
						STATUS_TRANSFERENCIA StatusTransferencia,
						DTA_FATURAMENTO_NOTA DtaFaturamentoNota,
						ORDEM_PEDIDO OrdemPedido,
						CHASSI_CONFIRMADO ChassiConfirmado,
						DTA_VALIDACAO DtaValidacao,
						DTA_REVALIDACAO DtaRevalidacao
					FROM VEI_PEDIDO
						 WHERE EMPRESA = :empresa ";

            var parametro = new { empresa };
            return DbContext.ObterLista<VeiPedidoModel>(Command, parametro, transaction);
        }

        /// <summary>
        /// The identifier object supplies :Empresa and :Pedido by property name.
        /// </summary>
        public VeiPedidoModel ObterRegistroVeiPedido(VeiDadosPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string Command = @"SELECT 
						EMPRESA Empresa,
						PEDIDO Pedido,
						COR Cor,
						MODELO Modelo,
						REVENDA_ORIGEM RevendaOrigem,
						TIPO_PEDIDO TipoPedido,
						ANO_FABRICACAO AnoFabricacao,
						ANO_MODELO AnoModelo,
						COMBUSTIVEL Combustivel,
						ACABAMENTO Acabamento,
						DTA_PROVAVEL DtaProvavel,
						DTA_PROGRAMADA DtaProgramada,
						DTA_FATURA DtaFatura,
						PEDIDO_FABRICA PedidoFabrica,
						REVENDA_NOTA_FISCAL RevendaNotaFiscal,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						REVENDA_RESERVA RevendaReserva,
						CLIENTE_RESERVA ClienteReserva,
						VENDEDOR_RESERVA VendedorReserva,
						DTA_FIM_RESERVA DtaFimReserva,
						OBSERVACAO_RESERVA ObservacaoReserva,
						SITUACAO Situacao,
						CHASSI Chassi,
						TIPO_PEDIDO_GM TipoPedidoGm,
						ORDEM_PRODUCAO OrdemProducao,
						CABINA Cabina,
						CAMBIO Cambio,
						DIFERENCIAL Diferencial,
						MOTOR Motor,
						COR_INTERNA CorInterna,
						COD_CHAVE CodChave,
						DTA_PEDIDO DtaPedido,
						DTA_LIBERACAO DtaLiberacao,
						DTA_FUNILARIA DtaFunilaria,
						DTA_MONTAGEM DtaMontagem,
						PRIORIDADE Prioridade,
						OPCIONAIS Opcionais,
						VALOR_PED ValorPed,
						OBSERVACAO Observacao,
						VAL_PEDIDO ValPedido,
						TIPO_CADASTRO TipoCadastro,
						NRO_DN_PROPOSTA_VEIC NroDnPropostaVeic,
						NOTA_FISCAL_LORNEREN NotaFiscalLorneren,
						STATUS_TRANSFERENCIA StatusTransferencia,
						DTA_FATURAMENTO_NOTA DtaFaturamentoNota,
						ORDEM_PEDIDO OrdemPedido,
						CHASSI_CONFIRMADO ChassiConfirmado,
						DTA_VALIDACAO DtaValidacao,
						DTA_REVALIDACAO DtaRevalidacao
					FROM VEI_PEDIDO 
					WHERE 
						EMPRESA = :Empresa
					AND PEDIDO = :Pedido";

            return DbContext.Obter<VeiPedidoModel>(Command, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Checks the reservation fields and then inserts. ValidarDados can set DtaFimReserva on
        /// registro before the insert reads it. Both steps run without a transaction.
        /// </summary>
        public VeiPedidoInclusaoResult IncluirPedido(VeiDadosPedidoModel registro)
        {
            ValidarDados(registro);
            return IncluirRegistroPedido(registro);
        }

        /// <summary>
        /// Throws 412 when an end-of-reservation date is given without both a client and a seller,
        /// where null and 0 both count as missing. When both are present and the empresa/revenda
        /// parameter for the reservation limit is not 0, DtaFimReserva is replaced by now plus that
        /// many hours, whatever the caller sent.
        /// </summary>
        public void ValidarDados(VeiDadosPedidoModel registro)
        {
            if (registro.DtaFimReserva.HasValue && (registro.ClienteReserva == null || registro.ClienteReserva == 0 || registro.VendedorReserva == null || registro.VendedorReserva == 0))
            {
                throw new BeltaroException("Os campos Cliente, Vendedor e Datas de Inicio e Fim de Reserva são obrigatórios.", null, 412);
            }

            // The parameters are read per empresa and origin revenda of the order being saved.
            VeiParametroGeralModel verificaTempoReserva = new VeiParametroModulo().ObterVeiParametro(registro.Empresa, registro.RevendaOrigem);

            // Definição da data de validade da reserva do veículo
            if (verificaTempoReserva.TempoMaximoReservaPedido != 0 && registro.ClienteReserva != null && registro.ClienteReserva != 0 && registro.VendedorReserva != null && registro.VendedorReserva != 0)
            {
                // The hours added come from TempoMaximoReservaPedido, the same parameter tested
                // above; when it is not set (null), TempoMaximoReserva is used. For example, 48
                // configured hours gives an end date two days after now.
                registro.DtaFimReserva = DateTime.Now.AddHours(verificaTempoReserva.TempoMaximoReservaPedido ?? verificaTempoReserva.TempoMaximoReserva);
            }
        }


        /// <summary>
        /// Draws the next number from FuncoesGerais.BuscaProximoNumeroTran for VEI_PEDIDO.PEDIDO
        /// under the given transaction, then inserts every column from registro. The result carries
        /// a success message and the number only when a row was written. Otherwise it carries only
        /// the "Nenhum registro foi gravado" message.
        /// </summary>
        public VeiPedidoInclusaoResult IncluirRegistroPedido(VeiDadosPedidoModel registro, IDbTransaction transaction = null)
        {
            registro.Pedido = new FuncoesGerais().BuscaProximoNumeroTran(registro.Empresa, 1, "VEI_PEDIDO", "PEDIDO", 1, "", 0, transaction);

            string Command = @"INSERT INTO VEI_PEDIDO (
					EMPRESA,
					PEDIDO,
					COR,
					MODELO,
					REVENDA_ORIGEM,
					TIPO_PEDIDO,
					ANO_FABRICACAO,
					ANO_MODELO,
					COMBUSTIVEL,
					ACABAMENTO,
					DTA_PROVAVEL,
					DTA_PROGRAMADA,
					DTA_FATURA,
					PEDIDO_FABRICA,
					REVENDA_NOTA_FISCAL,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					TIPO_TRANSACAO,
					CONTADOR,
					REVENDA_RESERVA,
					CLIENTE_RESERVA,
					VENDEDOR_RESERVA,
					DTA_FIM_RESERVA,
					OBSERVACAO_RESERVA,
					SITUACAO,
					CHASSI,
					TIPO_PEDIDO_GM,
					ORDEM_PRODUCAO,
					CABINA,
					CAMBIO,
					DIFERENCIAL,
					MOTOR,
					COR_INTERNA,
					COD_CHAVE,
					DTA_PEDIDO,
					DTA_LIBERACAO,
					DTA_FUNILARIA,
					DTA_MONTAGEM,
					PRIORIDADE,
					OPCIONAIS,
					VALOR_PED,
					OBSERVACAO,
					VAL_PEDIDO,
					TIPO_CADASTRO,
					NRO_DN_PROPOSTA_VEIC,
					NOTA_FISCAL_LORNEREN,
					STATUS_TRANSFERENCIA,
					DTA_FATURAMENTO_NOTA,
					ORDEM_PEDIDO,
					CHASSI_CONFIRMADO,
					DTA_VALIDACAO,
					DTA_REVALIDACAO)
					VALUES (
					:Empresa,
					:Pedido,
					:Cor,
					:Modelo,
					:RevendaOrigem,
					:TipoPedido,
					:AnoFabricacao,
					:AnoModelo,
					:Combustivel,
					:Acabamento,
					:DtaProvavel,
					:DtaProgramada,
					:DtaFatura,
					:PedidoFabrica,
					:RevendaNotaFiscal,
					:NumeroNotaFiscal,
					:SerieNotaFiscal,
					:TipoTransacao,
					:Contador,
					:RevendaReserva,
					:ClienteReserva,
					:VendedorReserva,
					:DtaFimReserva,
					:ObservacaoReserva,
					:Situacao,
					:Chassi,
					:TipoPedidoGm,
					:OrdemProducao,
					:Cabina,
					:Cambio,
					:Diferencial,
					:Motor,
					:CorInterna,
					:CodChave,
					:DtaPedido,
					:DtaLiberacao,
					:DtaFunilaria,
					:DtaMontagem,
					:Prioridade,
					:Opcionais,
					:ValorPed,
					:Observacao,
					:ValPedido,
					:TipoCadastro,
					:NroDnPropostaVeic,
					:NotaFiscalLorneren,
					:StatusTransferencia,
					:DtaFaturamentoNota,
					:OrdemPedido,
					:ChassiConfirmado,
					:DtaValidacao,
					:DtaRevalidacao)";
            var resultado = new VeiPedidoInclusaoResult();
            // Execute returns the number of affected rows, so zero leaves NroPedido unset on the
            // result.
            if (DbContext.Execute(Command, registro, transaction) > 0)
            {
                resultado.Mensagem = ("Registro gravado com sucesso");
                resultado.NroPedido = registro.Pedido;
            }
            else
            {
                resultado.Mensagem = ("Nenhum registro foi gravado");
            }

            return resultado;
        }

        /// <summary>
        /// Runs in its own transaction. If a proposal linked to the order has a contact, a
        /// processed "VER" activity is written first, with a UTC timestamp and not integrated. The
        /// order is then updated and the transaction committed. Any exception rolls back both
        /// writes and is rethrown with its original stack.
        /// </summary>
        public string AlterarPedido(VeiDadosPedidoModel registro, VeiDadosPedidoBaseModel identificadorRegistro)
        {
            string result;
            using (DbTransaction transaction = DbContext.BeginTrasaction())
            {
                try
                {
                    // Busca ficha para registrar evento no crm.
                    var dadosProposta = (new VeiPropostaModulo(DbContext).ObterRegistroVeiPropostaFicha(identificadorRegistro.Empresa, identificadorRegistro.Pedido, transaction));
                    // A missing proposal, or a contact of 0, skips the activity, and the update
                    // still runs.
                    if(dadosProposta != null && dadosProposta.Contato > 0)
                    {
                        // Salvar o evento.
                        var cacAtividadeModel = new CacAtividadeModel()
                        {
                            Empresa = registro.Empresa,
                            Revenda = registro.RevendaOrigem,
                            Contato = dadosProposta.Contato,
                            Ficha = dadosProposta.Ficha,
                            Atividade = "VER",
                            DtaAtividade = DateTime.UtcNow,
                            Status = StatusCacAtividadeEnum.Processada.ObterDescricao(),
                            Integrado = "N"
                        };
                        new CacAtividadeModulo(DbContext).PostCacAtividade(cacAtividadeModel, false, false, transaction);
                    }
                    result = AlteraRegistroVeiPedido(registro, identificadorRegistro, transaction);
                    transaction.Commit();
                    
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw;
                }
            }
            return result;
        }

        /// <summary>
        /// Updates the row found by the original empresa and order number. The new EMPRESA can
        /// differ from the original, while PEDIDO itself is not changed. VeiPedidoUpdateModel
        /// combines both objects so the statement can bind the :Original values next to the new
        /// ones.
        /// </summary>
        public string AlteraRegistroVeiPedido(VeiDadosPedidoModel registro, VeiDadosPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string Command = @"UPDATE VEI_PEDIDO SET 
						EMPRESA = :Empresa,
						COR = :Cor,
						MODELO = :Modelo,
						REVENDA_ORIGEM = :RevendaOrigem,
						TIPO_PEDIDO = :TipoPedido,
						ANO_FABRICACAO = :AnoFabricacao,
						ANO_MODELO = :AnoModelo,
						COMBUSTIVEL = :Combustivel,
						ACABAMENTO = :Acabamento,
						DTA_PROVAVEL = :DtaProvavel,
						DTA_PROGRAMADA = :DtaProgramada,
						DTA_FATURA = :DtaFatura,
						PEDIDO_FABRICA = :PedidoFabrica,
						REVENDA_NOTA_FISCAL = :RevendaNotaFiscal,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						SERIE_NOTA_FISCAL = :SerieNotaFiscal,
						TIPO_TRANSACAO = :TipoTransacao,
						CONTADOR = :Contador,
						REVENDA_RESERVA = :RevendaReserva,
						CLIENTE_RESERVA = :ClienteReserva,
						VENDEDOR_RESERVA = :VendedorReserva,
						DTA_FIM_RESERVA = :DtaFimReserva,
						OBSERVACAO_RESERVA = :ObservacaoReserva,
						SITUACAO = :Situacao,
						CHASSI = :Chassi,
						TIPO_PEDIDO_GM = :TipoPedidoGm,
						ORDEM_PRODUCAO = :OrdemProducao,
						CABINA = :Cabina,
						CAMBIO = :Cambio,
						DIFERENCIAL = :Diferencial,
						MOTOR = :Motor,
						COR_INTERNA = :CorInterna,
						COD_CHAVE = :CodChave,
						DTA_PEDIDO = :DtaPedido,
						DTA_LIBERACAO = :DtaLiberacao,
						DTA_FUNILARIA = :DtaFunilaria,
						DTA_MONTAGEM = :DtaMontagem,
						PRIORIDADE = :Prioridade,
						OPCIONAIS = :Opcionais,
						VALOR_PED = :ValorPed,
						OBSERVACAO = :Observacao,
						VAL_PEDIDO = :ValPedido,
						TIPO_CADASTRO = :TipoCadastro,
						NRO_DN_PROPOSTA_VEIC = :NroDnPropostaVeic,
						NOTA_FISCAL_LORNEREN = :NotaFiscalLorneren,
						STATUS_TRANSFERENCIA = :StatusTransferencia,
						DTA_FATURAMENTO_NOTA = :DtaFaturamentoNota,
						ORDEM_PEDIDO = :OrdemPedido,
						CHASSI_CONFIRMADO = :ChassiConfirmado,
						DTA_VALIDACAO = :DtaValidacao,
						DTA_REVALIDACAO = :DtaRevalidacao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND PEDIDO = :OriginalPedido";

            try
            {
                int linhasAlteradas = DbContext.Execute(Command, new VeiPedidoUpdateModel(registro, identificadorRegistro), transaction);

                // Zero affected rows means the original key matched nothing. This is reported as
                // text, not as an error.
                if (linhasAlteradas > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Failures become a 412 BeltaroException whose message includes the full text of
                // the inner exception.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_PEDIDO'. " +
                "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(),"", null, 412);
            }
        }


        /// <summary>
        /// Refuses with 412 while any proposal still points at the order. This check runs before
        /// the transaction opens. The order's optionals are then deleted before the order row, both
        /// in one transaction. Any failure rolls back both deletes and is rethrown as 412 with the
        /// inner exception's text.
        /// </summary>
        public string ExcluirPedido(int empresa, int pedido)
        {
            VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo(DbContext);
            if (veiPropostaModulo.ExistePropostaVinculada(empresa, pedido))
            {
                throw new BeltaroException("Não é possível a exclusão. Há uma proposta vinculada ao pedido.", null, 412);
            }

            using (DbTransaction transaction = DbContext.BeginTrasaction())
            {

                try
                {
                    new VeiPedidoOpcionalModulo(DbContext).ExcluirOpcionaisPedido(empresa, pedido, null, transaction);
                    ExcluiRegistroVeiPedido(empresa, pedido, transaction);
                    transaction.Commit();
                    return "Pedido excluído com sucesso.";
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    throw new BeltaroException("Erro ao excluir o pedido." + ex.ToString(), null, 412);
                }

            }
        }

        /// <summary>
        /// Deletes one order by empresa and number and reports how many rows went. Zero rows is
        /// returned as a message, not an error.
        /// </summary>
        public string ExcluiRegistroVeiPedido(int Empresa, int Pedido, IDbTransaction transaction = null)
        {

            string Command = @"DELETE FROM VEI_PEDIDO WHERE EMPRESA = :Empresa
					AND PEDIDO = :Pedido";
            try
            {
                int linhasAlteradas = DbContext.Execute(Command, new VeiPedidoModel() { Empresa = Empresa, Pedido = Pedido }, transaction);
                if (linhasAlteradas > 0)
                    return $"{linhasAlteradas.ToString()} registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_PEDIDO'." + ex.ToString(), null, 412);
            }
        }

        /// <summary>
        /// Returns the empresa's highest PEDIDO plus one. With a maximum of 120 the result is 121.
        /// A result of zero or less becomes 1, so an empresa with no orders starts at 1.
        /// </summary>
        private int BuscarNumeroProximoPedido(int empresa, IDbTransaction transaction = null)
        {
            var sql = $"select max(coalesce(PEDIDO, 0)) + 1 from VEI_PEDIDO where EMPRESA = {empresa}";
            var proximoPedido = DbContext.ExecuteScalar<int>(sql,null ,transaction);
            return proximoPedido <= 0 ? 1 : proximoPedido;
        }

        /// <summary>
        /// Builds the order screen settings. The marca decides the invoice-related flags and the
        /// faturamento label. The user's permission list decides whether the origin revenda can be
        /// viewed or edited and whether the reservation tab, the cancel-reservation button and the
        /// end-date field are available.
        /// </summary>
        public VeiIncializacaoTelaPedidoModel InicializarTelaPedido(int empresa, int revenda, int usuario)
        {
            VeiIncializacaoTelaPedidoModel retorno = new VeiIncializacaoTelaPedidoModel();
            var marca = GerMarcaModulo.ObterMarca(empresa, revenda);
            // Only the marca code checked here turns the NFLorneren field on. The marca in the
            // next check switches on the planned checkbox and the invoice field and replaces the
            // label.
            retorno.NFLorneren = CNPMarcas.VerificaMarca(marca, "HOND");
            retorno.LabelCampoFaturado = "Faturamento";

            if (CNPMarcas.VerificaMarca(marca, "TOYO"))
            {
                retorno.CheckboxPlanejado = true;
                retorno.CampoNotaFiscal = true;
                retorno.LabelCampoFaturado = "Previsão Faturamento";
            }
            
            // Each flag is true when the user's permission list contains that recurso's enum
            // value.
            var permissoes = new FuncoesGerais().ObterPermissoesUsuario(usuario);
            retorno.RevendaOrigemConsulta = permissoes.Contains((int)FunRecursoEnum.VisualizacaoDadosRevendaOrigemTelaAlteraçãoPedido);
            retorno.RevendaOrigemManutencao = permissoes.Contains((int)FunRecursoEnum.AlteraçãoDadosRevendaOrigemTelaAlteraçãoPedido);

            retorno.AbaReserva = permissoes.Contains((int)FunRecursoEnum.PermissaoAcessoAbaInformacoesReservaTelaAlteraçãoPedido);
            retorno.BotaoCancelarReserva = permissoes.Contains((int)FunRecursoEnum.PermissaoAcessoBotaoCancelarReservaTelaAlteraçãoPedido);
            retorno.DataFimReserva = permissoes.Contains((int)FunRecursoEnum.PermissaoAcessoDataFimReservaTelaAlteraçãoPedido);

            return retorno;
        }

        /// <summary>
        /// Looks up the order number for a factory order number and returns it as a string.
        /// </summary>
        public string ObterPedidoPorPedidoFab(int empresa, int pedidoFab, IDbTransaction transaction = null)
        {
            return DbContext.Obter<string>
            (
                @"
								select
									PEDIDO
								from
									VEI_PEDIDO
								where
									EMPRESA = :empresa
									and PEDIDO_FABRICA = :pedidoFab",
                new { empresa, pedidoFab },
                transaction
            );
        }

        /// <summary>
        /// Reads one order for display, with the color, client, seller and fuel descriptions. The
        /// situation text covers 0 to 6 and the type text covers N, R, E and I; any other code,
        /// including F, gives NULL. The color join is inner, so an order whose color has no VEI_COR
        /// row returns nothing.
        /// </summary>
        public VeiDadosPedido ObterDadosPedidoVeiculo(int empresa, int pedido, IDbTransaction transaction = null)
        {

            var sql = $@"SELECT PED.EMPRESA Empresa,
                                PED.COR Cor, 
                                PED.OPCIONAIS Opcionais,
                                PED.CHASSI Chassi, 
                                PED.DTA_FATURA DtaFatura,
                                PED.DTA_LIBERACAO DtaLiberacao,  
                                PED.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                PED.REVENDA_NOTA_FISCAL RevendaNotaFiscal,
                                PED.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                PED.TIPO_TRANSACAO TipoTransacao,
                                PED.CONTADOR Contador,
                                PED.SITUACAO Situacao,
                                CVE.DES_COR DesCor,
                                PED.ANO_FABRICACAO AnoFabricacao,
                                PED.ANO_MODELO AnoModelo,
                           CASE PED.SITUACAO
                                    when 0 then 'Solicitado' 
                                    when 1 then 'Encaminhado' 
                                    when 2 then 'Faturado'
                                    when 3 then 'Implantado'
                                    when 4 then 'Lista Espera'
                                    when 5 then 'Cancelado'
                                    when 6 then 'Encerrado'
                            END DesSituacao,
                                PED.OBSERVACAO_RESERVA ObservacaoReserva,
                                PED.CLIENTE_RESERVA ClienteReserva,
                                CLI.NOME NomeClienteReserva,
                                VEN.NOME NomeVendedorReserva,
                                PED.REVENDA_RESERVA RevendaReserva,
                                COALESCE(PED.VENDEDOR_RESERVA, 0) VendedorReserva,
                                PED.REVENDA_ORIGEM RevendaOrigem,
                                PED.PEDIDO Pedido,
                                PED.PEDIDO_FABRICA PedidoFabrica,
                                PED.ACABAMENTO Acabamento,
                                PED.DTA_PROGRAMADA DtaProgramada,
                                PED.DTA_PROVAVEL DtaProvavel,
                                PED.DTA_FIM_RESERVA DtaFimReserva,
                           CASE PED.TIPO_PEDIDO
                                    when 'N' then 'Normal'
                                    when 'R' then 'Reserva'
                                    when 'E' then 'Extra'
                                    when 'I' then 'Internet'
                            END DesTipoPedido,
                                    (SELECT VC.DES_COMBUSTIVEL FROM VEI_COMBUSTIVEL VC
                                        WHERE VC.COMBUSTIVEL = PED.COMBUSTIVEL) DesCombustivel 
                            FROM VEI_PEDIDO PED
                            INNER JOIN VEI_COR CVE ON (PED.EMPRESA = CVE.EMPRESA AND PED.COR = CVE.COR)
                            LEFT OUTER JOIN FAT_CLIENTE CLI ON (CLI.CLIENTE = PED.CLIENTE_RESERVA)
                            LEFT OUTER JOIN FAT_VENDEDOR VEN ON (VEN.EMPRESA = PED.EMPRESA 
                                                                 AND VEN.REVENDA = PED.REVENDA_ORIGEM 
                                                                 AND VEN.VENDEDOR = PED.VENDEDOR_RESERVA) 
                            WHERE PED.EMPRESA = :empresa 
                              AND PED.PEDIDO  = :pedido";

            var parametro = new { empresa, pedido };
            return DbContext.Obter<VeiDadosPedido>(sql, parametro, transaction);
        }


        /// <summary>
        /// Reads just the factory order number, without a transaction parameter.
        /// </summary>
        public string ObterPedidoFabrica(int empresa, int pedido)
        {
            var sql = @"SELECT PEDIDO_FABRICA FROM VEI_PEDIDO
                          WHERE EMPRESA = :empresa
                            AND PEDIDO  = :pedido ";

            var parametro = new { empresa, pedido };
            return DbContext.Obter<string>(sql, parametro);
        }


        /// <summary>
        /// Lists the empresa's orders in situations 1 and 2 with all their columns, ordered by
        /// factory order number and then by order number.
        /// </summary>
        public List<PedidoRecebimentoVeiculosModel> RetornaPedidoVeiculosParaRecebimento(int empresa)
        {
            var sql = @"SELECT
						EMPRESA Empresa,
						PEDIDO Pedido,
						COR Cor,
						MODELO Modelo,
						REVENDA_ORIGEM RevendaOrigem,
						TIPO_PEDIDO TipoPedido,
						ANO_FABRICACAO AnoFabricacao,
						ANO_MODELO AnoModelo,
						COMBUSTIVEL Combustivel,
						ACABAMENTO Acabamento,
						DTA_PROVAVEL DtaProvavel,
						DTA_PROGRAMADA DtaProgramada,
						DTA_FATURA DtaFatura,
						PEDIDO_FABRICA PedidoFabrica,
						REVENDA_NOTA_FISCAL RevendaNotaFiscal,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						REVENDA_RESERVA RevendaReserva,
						CLIENTE_RESERVA ClienteReserva,
						VENDEDOR_RESERVA VendedorReserva,
						DTA_FIM_RESERVA DtaFimReserva,
						OBSERVACAO_RESERVA ObservacaoReserva,
						SITUACAO Situacao,
						CHASSI Chassi,
						TIPO_PEDIDO_GM TipoPedidoGm,
						ORDEM_PRODUCAO OrdemProducao,
						CABINA Cabina,
						CAMBIO Cambio,
						DIFERENCIAL Diferencial,
						MOTOR Motor,
						COR_INTERNA CorInterna,
						COD_CHAVE CodChave,
						DTA_PEDIDO DtaPedido,
						DTA_LIBERACAO DtaLiberacao,
						DTA_FUNILARIA DtaFunilaria,
						DTA_MONTAGEM DtaMontagem,
						PRIORIDADE Prioridade,
						OPCIONAIS Opcionais,
						VALOR_PED ValorPed,
						OBSERVACAO Observacao,
						VAL_PEDIDO ValPedido,
						TIPO_CADASTRO TipoCadastro,
						NRO_DN_PROPOSTA_VEIC NroDnPropostaVeic,
						NOTA_FISCAL_LORNEREN NotaFiscalLorneren,
						STATUS_TRANSFERENCIA StatusTransferencia,
						DTA_FATURAMENTO_NOTA DtaFaturamentoNota,
						ORDEM_PEDIDO OrdemPedido,
						CHASSI_CONFIRMADO ChassiConfirmado,
						DTA_VALIDACAO DtaValidacao,
						DTA_REVALIDACAO DtaRevalidacao
                        FROM VEI_PEDIDO                                   
                    WHERE EMPRESA = :empresa    
                      AND SITUACAO IN (1,2)                                 
                    ORDER BY PEDIDO_FABRICA, PEDIDO";

            var parametro = new { empresa };
            return DbContext.ObterLista<PedidoRecebimentoVeiculosModel>(sql, parametro);
        }


        /// <summary>
        /// Clears the five invoice link columns on one order, leaving the situation as it is.
        /// </summary>
        public void AtualizarDadosPedido(int empresa, int pedido, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE VEI_PEDIDO
                    SET REVENDA_NOTA_FISCAL = NULL,
                        NUMERO_NOTA_FISCAL = NULL,
                        SERIE_NOTA_FISCAL = NULL,
                        TIPO_TRANSACAO = NULL,
                        CONTADOR = NULL
                 WHERE EMPRESA = :empresa
                   AND PEDIDO = :pedido";

            var parametro = new { empresa, pedido };
            DbContext.Execute(sql, parametro, transaction);

        }

        /// <summary>
        /// Stores the invoice link on one order. When registro.Marca is exactly "TOYO", SITUACAO is
        /// also set to 9.
        /// </summary>
        public void AtualizaPedido(AtualizaPedidoModel registro, IDbTransaction transaction = null)
        {
            var situacao = string.Empty;

            // The fragment ends in a comma and sits before CONTADOR, so the SET list stays valid
            // SQL whether or not it is added.
            if (registro.Marca == "TOYO")
                situacao = " SITUACAO = 9,";

            var sql = @"UPDATE VEI_PEDIDO
                    SET REVENDA_NOTA_FISCAL = :revendaNotaFiscal,
                        NUMERO_NOTA_FISCAL = :numeroNotaFiscal,
                        SERIE_NOTA_FISCAL = :serieNotaFiscal,
                        TIPO_TRANSACAO = :tipoTransacao,
                        " + situacao + @"
                        CONTADOR = :contador
                    WHERE EMPRESA = :empresa
                      AND PEDIDO = :pedido";

            var parametro = new
            {
                registro.RevendaNotaFiscal,
                registro.NumeroNotaFiscal,
                registro.SerieNotaFiscal,
                registro.TipoTransacao,
                registro.Contador,
                registro.Empresa,
                registro.Pedido
            };

            DbContext.Execute(sql, parametro, transaction);
        }

        /// <summary>
        /// Finds the order holding a chassi, ignoring orders in situation 9, together with the
        /// proposal in the same origin revenda that points at it. The proposal join is outer, so an
        /// order with no proposal still returns, with those fields empty.
        /// </summary>
        public InfoPedidoPropostaModel ObterInformacoesPedido(int empresa, string chassi, IDbTransaction transaction = null)
        {
            var sql = @"SELECT VP.PEDIDO Pedido, PRO.PEDIDO as PedidoProposta, PRO.VEICULO as VeiculoProposta, VP.REVENDA_ORIGEM RevendaOrigem, VP.CHASSI_CONFIRMADO ChassiConfirmado
                 FROM VEI_PEDIDO VP
                 LEFT JOIN VEI_PROPOSTA PRO ON PRO.EMPRESA = VP.EMPRESA AND PRO.REVENDA = VP.REVENDA_ORIGEM AND PRO.PEDIDO = VP.PEDIDO
                 LEFT JOIN VEI_VEICULO VV ON VV.EMPRESA = VP.EMPRESA AND VP.CHASSI = VV.CHASSI
                 WHERE VP.EMPRESA = :empresa AND VP.CHASSI = :chassi AND VP.SITUACAO <> 9";

            var parametro = new { empresa, chassi };
            return DbContext.Obter<InfoPedidoPropostaModel>(sql, parametro, transaction);
        }

        /// <summary>
        /// Matches the order by empresa, chassi and number together. It moves the order to the
        /// given revenda, sets situation 8 and clears its ordering position, so
        /// BuscaProximoOrdemPedido no longer counts it.
        /// </summary>
        public void AtualizaPedidoParaSelrozo(int empresa, int revenda, string chassi, int pedido, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE VEI_PEDIDO
                 SET ORDEM_PEDIDO = NULL,
                     SITUACAO = 8,
                     REVENDA_ORIGEM = :revenda
                 WHERE EMPRESA = :empresa
                   AND CHASSI = :chassi
                   AND PEDIDO = :pedido";

            var parametro = new { revenda, empresa, chassi, pedido };
            DbContext.Execute(sql, parametro, transaction);
        }

        /// <summary>
        /// Same match as AtualizaPedidoParaSelrozo. It sets STATUS_TRANSFERENCIA to 'R', moves the
        /// order to revendaOrigem and sets situation 8, but leaves ORDEM_PEDIDO as it is.
        /// </summary>
        public void AtualizaStatusTransferenciaPedido(int empresa, int revendaOrigem, string chassi, int pedido, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE VEI_PEDIDO
                 SET STATUS_TRANSFERENCIA = 'R',
                     REVENDA_ORIGEM = :revendaOrigem,
                     SITUACAO = 8
                 WHERE EMPRESA = :empresa
                   AND CHASSI = :chassi
                   AND PEDIDO = :pedido";

            var parametro = new { revendaOrigem, empresa, chassi, pedido };
            DbContext.Execute(sql, parametro, transaction);
        }


        /// <summary>
        /// Writes the document date into DTA_FATURA and sets situation 9 in the same statement.
        /// </summary>
        public void UpdateDtaDocumento(DateTime DtaDocumento, int Empresa, int Pedido, IDbTransaction conexao = null)
        {
            DbContext.Execute(@"UPDATE VEI_PEDIDO   SET DTA_FATURA= :DtaDocumento  , SITUACAO=9
                                WHERE EMPRESA = :Empresa and PEDIDO = :Pedido",
                                new { DtaDocumento, Empresa, Pedido}, conexao);

        }


        /// <summary>
        /// The subquery uses the same empresa, revenda and chassi as the outer filter. In effect
        /// every order with that chassi in that origin revenda is set to situation 9 and loses its
        /// ordering position.
        /// </summary>
        public void AtualizarDadosPedidoSelrozo(int empresa, int revendaOrigem, string chassi, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE VEI_PEDIDO
                                  SET SITUACAO = 9, 
                                      ORDEM_PEDIDO = NULL
                                WHERE EMPRESA = :empresa
                                  AND REVENDA_ORIGEM = :revendaOrigem
                                  AND PEDIDO IN (SELECT PEDIDO 
           					                       FROM VEI_PEDIDO
           					                      WHERE EMPRESA = :empresa
           					                        AND REVENDA_ORIGEM = :revendaOrigem
           					                        AND CHASSI = :chassi)
                                  AND CHASSI = :chassi";

            var parametro = new { empresa, revendaOrigem, chassi };
            DbContext.Execute(sql, parametro, transaction);
        }


        /// <summary>
        /// Returns order number and situation for the chassi within one origin revenda, without a
        /// transaction parameter.
        /// </summary>
        public ConsultaSituacaoPedidoModel ConsultaSituacaoPedido(int empresa, int revendaOrigem, string chassi)
        {
            var sql = @"SELECT PEDIDO Pedido, SITUACAO Situacao
                 FROM VEI_PEDIDO
                 WHERE EMPRESA = :empresa
                   AND REVENDA_ORIGEM = :revendaOrigem
                   AND CHASSI = :chassi";

            return DbContext.Obter<ConsultaSituacaoPedidoModel>(sql, new { empresa, revendaOrigem, chassi });
        }

        /// <summary>
        /// Sets ordering, situation and chassi confirmation on the order matched by empresa, origin
        /// revenda, chassi and number, all taken from the request by name. It runs without a
        /// transaction.
        /// </summary>
        public void AlteraSituacaoPedido(AlteraVeiPedidoOrdemRequest request)
        {
            var sql = @"update VEI_PEDIDO 
                          set ORDEM_PEDIDO = :OrdemPedido, 
                              SITUACAO = :Situacao,
                              CHASSI_CONFIRMADO = :ChassiConfirmado
                          where EMPRESA = :Empresa
                            and REVENDA_ORIGEM = :RevendaOrigem
                            and CHASSI  = :Chassi
                            and PEDIDO  = :Pedido";

            DbContext.Execute(sql, request);
        }

        #endregion
    }
}
