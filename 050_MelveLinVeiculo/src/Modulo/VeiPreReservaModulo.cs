/*
 * Manages rows of VEI_PRE_RESERVA through SQL run on the inherited DbContext, with colon-prefixed
 * parameters bound by property or anonymous-object name. The insert, update and status methods
 * read a before image, write the row, read an after image and pass both to
 * FuncoesGerais.GravaLogAlteracao. When a type 'R' row is in situation 'O', its client, seller,
 * dates and observation are copied onto the vehicle through VeiVeiculoModulo. Status changes can
 * call AjustarFilaDeReserva, which hands the vehicle to the oldest matching queued row.
 * CalculaHora moves a date through working-hour windows read from VEI_PARAMETRO and skips days
 * flagged in GER_CALENDARIO.
 */
namespace MelveLin.Veiculo.Modulo
{
    #region [+] Diretivas

    using MelveLin.DTO.Models.Veiculo;
    using MelveLin.ExceptionManager;
    using MelveLin.Geral;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.FENLEMEXComponentes;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    #endregion Diretivas

    /// <summary>
    /// Every query goes through DbContext from BaseModulo. VeiVeiculoModulo and FuncoesGerais are
    /// created with new inside the methods and are not given this instance's context. Results are
    /// mapped by column alias, so each alias must match a property of the target model.
    /// </summary>
    public class VeiPreReservaModulo : BaseModulo
    {
        #region | Constantes |

        /// <summary>
        /// Holds the column list only, with no FROM; ObterDadosPreReserva appends the joins and its
        /// WHERE. The CASE expressions for payment condition and situation have no ELSE, so any
        /// code not listed gives a null description, while NOVO_USADO falls back to 'Nao definido'.
        /// Ordem is numbered by DTA_PRE_RESERVA after filtering, so a lookup by a single
        /// ID_PRE_RESERVA gets Ordem 1. The same select list is repeated in
        /// SQL_VEI_PRERESEVA_VEICULO, so a column change has to be made in both.
        /// </summary>
        private const string ColunasVeiPreReservaVeiculo = @"select VPR.ID_PRE_RESERVA IdPreReserva,
	                                                        FC.NOME Cliente,
                                                            VPR.TIPO_CONDICAO_PAG TipoCondicaoPagamento,
	                                                        case
		                                                        VPR.TIPO_CONDICAO_PAG
	                                                            when 'F' then
	                                                                'Financiamento'
		                                                        when 'C' then
	                                                                'Consorcio'
		                                                        when 'A' then
	                                                                'A vista'
		                                                        when 'T' then
			                                                        'Carta Contemplada'
	                                                        end DescCondicaoPagamento,
	                                                        VPR.SITUACAO Situacao,
	                                                        case
		                                                        VPR.SITUACAO
	                                                            when 'A' then 
	    	                                                        'Aguardando'
		                                                        when 'D' then 
			                                                        'Veiculo Disponivel'
		                                                        when 'O' then 
			                                                        'Confirmado'
		                                                        when 'V' then 
			                                                        'Vendido'
		                                                        when 'C' then 
			                                                        'Cancelada'
	                                                        end DescSituacao,
	                                                        VC.DES_COR DescCor,
	                                                        VCB.DES_COMBUSTIVEL DescCombustivel,
	                                                        VPR.COD_VEICULO CodVeiculo,
                                                            VEI.CHASSI Chassi,
                                                            OFS.PLACA Placa,
	                                                        VPR.VAL_VENDA ValVenda,
	                                                        VM.DES_MODELO DescModelo,
                                                            VPR.NOVO_USADO,
	                                                        case
		                                                        VPR.NOVO_USADO
		                                                        when 'N' then
			                                                        'Novo'
		                                                        when 'U' then
			                                                        'Usado'
		                                                        else
			                                                        'Nao definido'
	                                                        end DescNovoUsado,
	                                                        VPR.NRO_PEDIDO NroPedido,
	                                                        row_number() over(order by VPR.DTA_PRE_RESERVA) Ordem,
                                                            VPR.DTA_PRE_RESERVA DtaPreReserva,
	                                                        VPR.DTA_RESERVA DtaReserva,
	                                                        VPR.DTA_FIM_RESERVA DtaFimReserva,
	                                                        FVE.NOME VendedorPreReserva";

        #region Constante Dapper

        /// <summary>
        /// Holds the same columns with the FROM and joins already in place; ObterPreReserva appends
        /// its WHERE and ORDER BY. Every join is a left join, so a row with no client, colour,
        /// model, seller or vehicle still appears, with null columns. The plate is reached in two
        /// hops: VEI_VEICULO by company and COD_VEICULO, then OFI_FICHA_SEGUIMENTO by chassi. One
        /// result row is produced per matching row of each join. Here Ordem is the row's position
        /// by DTA_PRE_RESERVA within the filtered list, so the third-oldest match gets 3.
        /// </summary>
        private const string SQL_VEI_PRERESEVA_VEICULO = @"select VPR.ID_PRE_RESERVA IdPreReserva,
	                                                        FC.NOME Cliente,
                                                            VPR.TIPO_CONDICAO_PAG TipoCondicaoPagamento,
	                                                        case
		                                                        VPR.TIPO_CONDICAO_PAG
	                                                            when 'F' then
	                                                                'Financiamento'
		                                                        when 'C' then
	                                                                'Consorcio'
		                                                        when 'A' then
	                                                                'A vista'
		                                                        when 'T' then
			                                                        'Carta Contemplada'
	                                                        end DescCondicaoPagamento,
	                                                        VPR.SITUACAO Situacao,
	                                                        case
		                                                        VPR.SITUACAO
	                                                            when 'A' then 
	    	                                                        'Aguardando'
		                                                        when 'D' then 
			                                                        'Veiculo Disponivel'
		                                                        when 'O' then 
			                                                        'Confirmado'
		                                                        when 'V' then 
			                                                        'Vendido'
		                                                        when 'C' then 
			                                                        'Cancelada'
	                                                        end DescSituacao,
	                                                        VC.DES_COR DescCor,
	                                                        VCB.DES_COMBUSTIVEL DescCombustivel,
	                                                        VPR.COD_VEICULO CodVeiculo,
                                                            VEI.CHASSI Chassi,
                                                            OFS.PLACA Placa,
	                                                        VPR.VAL_VENDA ValVenda,
	                                                        VM.DES_MODELO DescModelo,
                                                            VPR.NOVO_USADO,
	                                                        case
		                                                        VPR.NOVO_USADO
		                                                        when 'N' then
			                                                        'Novo'
		                                                        when 'U' then
			                                                        'Usado'
		                                                        else
			                                                        'Nao definido'
	                                                        end DescNovoUsado,
	                                                        VPR.NRO_PEDIDO NroPedido,
	                                                        row_number() over(order by VPR.DTA_PRE_RESERVA) Ordem,
                                                            VPR.DTA_PRE_RESERVA DtaPreReserva,
	                                                        VPR.DTA_RESERVA DtaReserva,
	                                                        VPR.DTA_FIM_RESERVA DtaFimReserva,
	                                                        FVE.NOME VendedorPreReserva from VEI_PRE_RESERVA VPR
                                                                                    left join FAT_CLIENTE FC on (FC.CLIENTE = VPR.CLIENTE)
                                                                                    left join VEI_COR VC on (VC.COR = VPR.COR and
	                                                                                                         VC.EMPRESA = VPR.EMPRESA)
                                                                                    left join VEI_COMBUSTIVEL VCB on (VCB.COMBUSTIVEL = VPR.COMBUSTIVEL)
                                                                                    left join VEI_MODELO VM on (VPR.MODELO = VM.MODELO and 
                                                                                                                VPR.EMPRESA = VM.EMPRESA)
                                                                                    left join FAT_VENDEDOR FVE on (FVE.VENDEDOR = VPR.VENDEDOR_PRE_RESERVA and
	                                                                                                               FVE.EMPRESA = VPR.EMPRESA and
	                                                                                                               FVE.REVENDA = VPR.REVENDA)
                                                                                   left join VEI_VEICULO VEI on (VEI.EMPRESA = VPR.EMPRESA and
                                                                                                                 VEI.VEICULO = VPR.COD_VEICULO)
                                                                                   left join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = VEI.CHASSI) ";

        #endregion Constante Dapper

        #endregion Constantes

        #region [+] Construtores

        /// <summary>
        /// Passes a null context to the other constructor, and BaseModulo decides how DbContext is
        /// then obtained.
        /// </summary>
        public VeiPreReservaModulo() : this(null) { }

        public VeiPreReservaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #endregion [+] Construtores


        /// <summary>
        /// [+] Método responsável por atualizar o registro dentro da tabela
        /// VEI_PRE_RESERVA com base na model passada de parâmetro.
        /// No final do procedimento haverá a geração de log na auditoria do BELTARO.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string AtualizarVeiPreReserva(VeiPreReservaModel model)
        {
            // Starts empty and is always replaced by one of the two messages set after the UPDATE.
            string mensagemRetorno = string.Empty;

            // Only a reservation row (Tipo 'R') sent with situation 'O' is mirrored on the
            // vehicle. The mirror runs before the snapshot and UPDATE below and does not depend on
            // their outcome.
            if (model.Tipo == 'R' && model.Situacao == 'O')
            {
                // The vehicle reservation is built from the incoming model, not from the stored
                // row, and the company doubles as the seller's company. Reservado is 'S' here,
                // while the clearing branch in AjustarFilaDeReserva sends 'N' with null fields.
                VeiVeiculoReservaModel veiculoReservaModel = new VeiVeiculoReservaModel
                {
                    Empresa = model.Empresa,
                    Veiculo = model.CodVeiculo,
                    ClienteReserva = model.Cliente,
                    EmpresaVendedorReserva = (int)model.Empresa,
                    RevendaVendedorReserva = (int)model.Revenda,
                    VendedorReserva = model.VendedorPreReserva,
                    DtaReserva = model.DtaReserva,
                    DtaFimReserva = model.DtaFimReserva,
                    ObservacaoReserva = model.Observacao,
                    Reservado = 'S'
                };

                // A null Usuario is sent as 0. Any failure inside surfaces as a plain Exception
                // carrying the vehicle code, and nothing below runs.
                AtualizarVeiculoNaReserva(veiculoReservaModel, model.Usuario.GetValueOrDefault(), model.Revenda);
            }

            // The snapshot and the UPDATE both filter on SITUACAO as well as ID_PRE_RESERVA, so
            // they find the row only when the model's Situacao equals the stored one. For example,
            // a model with 'A' against a stored 'O' matches nothing and yields "Nenhum registro
            // foi atualizado". SITUACAO is absent from the SET list, so this method never changes
            // it; ModificarSituacaoVeiPreReserva and ModificarStatusVeiPreReserva do.
            string sqlObterAtual = @"SELECT 
                                        ID_PRE_RESERVA IdPreReserva,
                                        TIPO Tipo,
										        MODELO Modelo,
										        COR Cor,
										        ANO_FABRICACAO AnoFabricacao,
										        ANO_MODELO AnoModelo,
										        COMBUSTIVEL Combustivel,
										        VAL_VENDA ValVenda,
										        NRO_PEDIDO NroPedido,
										        COD_VEICULO CodVeiculo,
                                        SITUACAO Situacao,
										        SITUACAO_VEICULO SituacaoVeiculo,    
										        TIPO_CONDICAO_PAG TipoCondicaoPagamento,   
										        DTA_PRE_RESERVA DtaPreReserva,
										        NOVO_USADO NovoUsado,
										        VENDEDOR_PRE_RESERVA VendedorPreReserva,
										        OBSERVACAO Observacao,
										        CLIENTE Cliente,
                                        DTA_RESERVA DtaReserva,
                                        DTA_FIM_RESERVA DtaFimReserva
                                FROM VEI_PRE_RESERVA 
                                WHERE
									    SITUACAO = :Situacao
								    AND
									    ID_PRE_RESERVA = :IdPreReserva";

            // Reads the before image for the log, using the same filter as the UPDATE.
            VeiPreReservaModel objAtual = DbContext.Obter<VeiPreReservaModel>(sqlObterAtual, model);

            // EMPRESA, REVENDA, SITUACAO and the id are not rewritten. Every other listed column
            // comes from the model, so a null property clears its column.
            string sqlAtualizar = @"UPDATE
										VEI_PRE_RESERVA
									SET
										TIPO = :Tipo,
										MODELO = :Modelo,
										COR = :Cor,
										ANO_FABRICACAO = :AnoFabricacao,
										ANO_MODELO = :AnoModelo,
										COMBUSTIVEL = :Combustivel,
										VAL_VENDA = :ValVenda,
										NRO_PEDIDO = :NroPedido,
										COD_VEICULO = :CodVeiculo,
										SITUACAO_VEICULO = :SituacaoVeiculo,    
										TIPO_CONDICAO_PAG = :TipoCondicaoPagamento,   
										DTA_PRE_RESERVA = :DtaPreReserva,
										NOVO_USADO = :NovoUsado,
										VENDEDOR_PRE_RESERVA = :VendedorPreReserva,
										OBSERVACAO = :Observacao,
										CLIENTE = :Cliente,
                                DTA_RESERVA = :DtaReserva,
                                DTA_FIM_RESERVA = :DtaFimReserva
									WHERE
										SITUACAO = :Situacao
									AND
										ID_PRE_RESERVA = :IdPreReserva";
            
            // Execute returns the affected-row count, and anything above zero counts as success.
            if (DbContext.Execute(sqlAtualizar, model) > 0)
            {
                mensagemRetorno = "Registro foi atualizado com Sucesso";
            }
            else
            {
                mensagemRetorno = "Nenhum registro foi atualizado";
            }
            // Reads the row again with the same query. Because SITUACAO was not updated, the
            // filter finds the row now whenever it found it before.
            VeiPreReservaModel objNovo = DbContext.Obter<VeiPreReservaModel>(sqlObterAtual, model);

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // The key is company-revenda-id, so company 1, revenda 2 and id 345 give "1-2-345".
            // Every log call in this class builds its key in this format.
            funcoesGerais.GravaLogAlteracao(model.Empresa,
                                            (int)(model.Revenda),
                                            "A",
                                            "VEI_PRE_RESERVA",
                                            $"{model.Empresa}-{model.Revenda}-{model.IdPreReserva}",
                                            objAtual,
                                            objNovo);


            // The message reports only the UPDATE; the vehicle mirror and the log call do not
            // change it.
            return mensagemRetorno;
        }


        /// <summary>
        /// Rewrites the vehicle link, situation, vehicle situation, type and both reservation dates
        /// of one row, chosen by ID_PRE_RESERVA alone. It first checks that the id, company and
        /// revenda are non-zero. Unlike AtualizarVeiPreReserva it can change SITUACAO, and unlike
        /// ModificarStatusVeiPreReserva it never touches the queue.
        /// </summary>
        public string ModificarSituacaoVeiPreReserva(ModificaVeiPreReservaRequest request)
        {
            string mensagem = String.Empty;

            // The zero checks run first, so an incomplete request fails with BeltaroException
            // before the vehicle or the table is touched.
            if (request.IdPreReserva == 0)
            {
                throw new BeltaroException("Nenhuma IdPreReserva informada!");
            }

            if (request.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            // A null Revenda is not equal to zero, so it passes this check. It is later treated as
            // 0 for the vehicle call and the log key.
            if (request.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!");
            }

            // Follows the same mirror rule as AtualizarVeiPreReserva: only Tipo 'R' with Situacao
            // 'O' updates the vehicle, using the request's own client, seller, dates and
            // observation.
            if (request.Tipo == 'R' && request.Situacao == 'O')
            {
                VeiVeiculoReservaModel veiculoReservaModel = new VeiVeiculoReservaModel
                {
                    Empresa = request.Empresa,
                    Veiculo = request.CodVeiculo,
                    ClienteReserva = request.Cliente,
                    EmpresaVendedorReserva = (int)request.Empresa,
                    RevendaVendedorReserva = request.Revenda,
                    VendedorReserva = request.VendedorPreReserva,
                    DtaReserva = request.DtaReserva,
                    DtaFimReserva = request.DtaFimReserva,
                    ObservacaoReserva = request.Observacao,
                    Reservado = 'S'
                };

                // Usuario and Revenda each fall back to 0 when null.
                AtualizarVeiculoNaReserva(veiculoReservaModel, request.Usuario.GetValueOrDefault(), request.Revenda.GetValueOrDefault());
            }

            // Filters by id only, so the before and after images are found even though the UPDATE
            // changes SITUACAO.
            string sqlObterAtual = @"SELECT 
                                        ID_PRE_RESERVA IdPreReserva,
                                        TIPO Tipo,
										        MODELO Modelo,
										        COR Cor,
										        ANO_FABRICACAO AnoFabricacao,
										        ANO_MODELO AnoModelo,
										        COMBUSTIVEL Combustivel,
										        VAL_VENDA ValVenda,
										        NRO_PEDIDO NroPedido,
										        COD_VEICULO CodVeiculo,
                                        SITUACAO Situacao,
										        SITUACAO_VEICULO SituacaoVeiculo,    
										        TIPO_CONDICAO_PAG TipoCondicaoPagamento,   
										        DTA_PRE_RESERVA DtaPreReserva,
										        NOVO_USADO NovoUsado,
										        VENDEDOR_PRE_RESERVA VendedorPreReserva,
										        OBSERVACAO Observacao,
										        CLIENTE Cliente,
                                        DTA_RESERVA DtaReserva,
                                        DTA_FIM_RESERVA DtaFimReserva
                                FROM VEI_PRE_RESERVA 
                                WHERE
										ID_PRE_RESERVA = :IdPreReserva";

            VeiPreReservaModel objAtual = DbContext.Obter<VeiPreReservaModel>(sqlObterAtual, request);

            // Changes only these six columns, each taken straight from the request, so a null date
            // or vehicle code clears the stored value.
            string sqlAtualizar = @"UPDATE 
						                VEI_PRE_RESERVA
					                SET 
						                COD_VEICULO = :CodVeiculo,
						                SITUACAO = :Situacao,
						                SITUACAO_VEICULO = :SituacaoVeiculo,
						                TIPO = :Tipo,
                            DTA_RESERVA = :DtaReserva,
                            DTA_FIM_RESERVA = :DtaFimReserva
					                WHERE 
						                ID_PRE_RESERVA = :IdPreReserva";

            if (DbContext.Execute(sqlAtualizar, request) > 0)
            {
                mensagem = "Registro foi atualizado com Sucesso";
            }
            else
            {
                mensagem = "Nenhum registro foi atualizado";
            }

            // Reads the after image once the UPDATE has run, so the log holds both states.
            VeiPreReservaModel objNovo = DbContext.Obter<VeiPreReservaModel>(sqlObterAtual, request);

            // A null Revenda becomes 0, so the key for company 1 and id 345 reads "1-0-345".
            int? revenda = request.Revenda.HasValue ? Convert.ToInt32(request.Revenda) : 0;

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            funcoesGerais.GravaLogAlteracao((int)request.Empresa,
                                            (int)revenda,
                                            "A",
                                            "VEI_PRE_RESERVA",
                                            $"{request.Empresa}-{revenda}-{request.IdPreReserva}",
                                            objAtual,
                                            objNovo);

            // The message reflects only whether the UPDATE matched a row.
            return mensagem;
        }

        /// <summary>
        /// [+] Método responsável por modificar a situação do registro dentro da tabela
        /// VEI_PRE_RESERVA com base na request passada de parâmetro, ajustando
        /// a fila de reserva quando necessário. No final do procedimento haverá a geração 
        /// de log na auditoria do BELTARO.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public string ModificarStatusVeiPreReserva(ModificaVeiPreReservaRequest request)
        {
            // The before image is read by id only, before any of the branches below change the
            // row.
            string sqlObterAtual = @"SELECT 
                                        ID_PRE_RESERVA IdPreReserva,
                                        TIPO Tipo,
										        MODELO Modelo,
										        COR Cor,
										        ANO_FABRICACAO AnoFabricacao,
										        ANO_MODELO AnoModelo,
										        COMBUSTIVEL Combustivel,
										        VAL_VENDA ValVenda,
										        NRO_PEDIDO NroPedido,
										        COD_VEICULO CodVeiculo,
                                        SITUACAO Situacao,
										        SITUACAO_VEICULO SituacaoVeiculo,    
										        TIPO_CONDICAO_PAG TipoCondicaoPagamento,   
										        DTA_PRE_RESERVA DtaPreReserva,
										        NOVO_USADO NovoUsado,
										        VENDEDOR_PRE_RESERVA VendedorPreReserva,
										        OBSERVACAO Observacao,
										        CLIENTE Cliente,
                                        DTA_RESERVA DtaReserva,
                                        DTA_FIM_RESERVA DtaFimReserva
                                FROM VEI_PRE_RESERVA 
                                WHERE
										ID_PRE_RESERVA = :IdPreReserva";

            VeiPreReservaModel objAtual = DbContext.Obter<VeiPreReservaModel>(sqlObterAtual, request);

            // Inicio obter situacao do veiculo no momento para nao ocorrer a troca de local dos demais veiculos na pre reserva
            string situacaoVeiculo = BuscaSituacaoVeiculo(request.IdPreReserva);

            string mensagem = string.Empty;

            // situacaoVeiculo holds the row's stored SITUACAO, read before anything is written.
            // Only a row already in 'O' goes through the date-and-queue path. Any other stored
            // value, null included, only has its situation overwritten below.
            if (situacaoVeiculo == "O")
            {
                // For a row in 'O', cancelling ('C') or selling ('V') only writes the new
                // situation.
                if (request.Situacao != 'C')
                {
                    if (request.Situacao != 'V')
                    {
                        // The start date kept for the row is the one already stored, not the one
                        // in the request.
                        PeriodoReserva dataReserva = BuscaDatasDaReservaVeiculo(request.IdPreReserva);

                        // Writes DTA_RESERVA from the stored start and DTA_FIM_RESERVA from
                        // request.DtaFimReserva. SITUACAO is not written on this path, so the row
                        // stays 'O'. If request.DtaFimReserva is null, Convert.ToDateTime turns
                        // the end into DateTime.MinValue.
                        mensagem = AtualizarDatasPreReserva(request, dataReserva.DtaReserva);
                        // Both request dates are required here, since .Value throws
                        // InvalidOperationException when either is null. Because the row is still
                        // 'O', AjustarFilaDeReserva either hands the vehicle to the first matching
                        // queued row or, when none matches, reserves the vehicle again for this
                        // row's client with these dates.
                        AjustarFilaDeReserva(request.IdPreReserva, situacaoVeiculo, request.Usuario, request.DtaReserva.Value, request.DtaFimReserva.Value);
                    }
                    else
                    {
                        // Writes the sold situation for this row only, because no vehicle code is
                        // passed.
                        mensagem = AtualizaSituacao(request.Situacao, request.IdPreReserva);
                    }
                }
                else
                {
                    mensagem = AtualizaSituacao(request.Situacao, request.IdPreReserva);
                }
            }
            else
            {
                // Any stored situation other than "O" reaches here and only changes the situation
                // of this row.
                mensagem = AtualizaSituacao(request.Situacao, request.IdPreReserva);
            }
            // Fim

            if ((request.Situacao == 'C') && new VeiVeiculoModulo().VerificaCadastroVeiculo(ObterCodigoVeiculo(request.IdPreReserva)))
            {
                // Runs only for a cancellation whose vehicle code VerificaCadastroVeiculo accepts,
                // after 'C' has been written, so AjustarFilaDeReserva sees the row as cancelled.
                // With a queue, it hands the vehicle to the earliest entry. With no queue and a
                // stored 'O', it clears the vehicle's reservation. Null request dates become
                // DateTime.Now inside it.
                AjustarFilaDeReserva(request.IdPreReserva, situacaoVeiculo, request.Usuario, request.DtaReserva, request.DtaFimReserva);
            }

            // The after image is taken once every write, including any queue change, is done.
            VeiPreReservaModel objNovo = DbContext.Obter<VeiPreReservaModel>(sqlObterAtual, request);

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // (int)request.Revenda throws InvalidOperationException when Revenda is null, and this
            // happens after all the writes above.
            funcoesGerais.GravaLogAlteracao(request.Empresa,
                                            (int)request.Revenda,
                                            "A",
                                            "VEI_PRE_RESERVA",
                                            $"{request.Empresa}-{request.Revenda}-{request.IdPreReserva}",
                                            objAtual,
                                            objNovo);

            // Returns the message from whichever write ran in the branches above; the queue work
            // does not change it.
            return mensagem;
        }

        /// <summary>
        /// [+] Método responsável por cadastrar o registro dentro da tabela
        /// VEI_PRE_RESERVA com base na model passada de parâmetro.
        /// Detalhe: Caso a model passada possua Tipo igual a null,
        /// será verificado se já possui um código de veículo, caso sim, o Tipo será 'R',
        /// caso não, o tipo será 'P'. E no final do
        /// procedimento haverá a geração de log na auditoria do BELTARO.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string CadastrarVeiPreReserva(VeiPreReservaModel model)
        {
            string mensagemRetorno = string.Empty;

            // An id of zero means allocate one. BuscaProximoNumero supplies the next
            // ID_PRE_RESERVA and it is written into the model, so the caller sees the new id
            // afterwards.
            if (model.IdPreReserva == 0)
            {
                model.IdPreReserva = new FuncoesGerais().BuscaProximoNumero(1, 1, "VEI_PRE_RESERVA", "ID_PRE_RESERVA");
            }

            if (model.Tipo == null)
            {
                if (!String.IsNullOrEmpty(model.CodVeiculo))
                {
                    model.Tipo = 'R';
                }
                else
                {
                    model.Tipo = 'P';
                }
            }

            // Uses the Tipo that may have just been derived, so a row that got 'R' from its
            // vehicle code is also mirrored when Situacao is 'O'.
            if (model.Tipo == 'R' && model.Situacao == 'O')
            {
                VeiVeiculoReservaModel veiculoReservaModel = new VeiVeiculoReservaModel
                {
                    Empresa = model.Empresa,
                    Veiculo = model.CodVeiculo,
                    ClienteReserva = model.Cliente,
                    EmpresaVendedorReserva = (int)model.Empresa,
                    RevendaVendedorReserva = (int)model.Revenda,
                    VendedorReserva = model.VendedorPreReserva,
                    DtaReserva = model.DtaReserva,
                    DtaFimReserva = model.DtaFimReserva,
                    ObservacaoReserva = model.Observacao,
                    Reservado = 'S'
                };

                // Revenda is an int on this model and is passed as is; a null Usuario becomes 0.
                AtualizarVeiculoNaReserva(veiculoReservaModel, model.Usuario.GetValueOrDefault(), model.Revenda);
            }

            // Throws a plain Exception, not BeltaroException.
            if (IdPreReservaJaUtilizado(model.IdPreReserva))
            {
                // IdPreReservaJaUtilizado looks for any row with this id, whatever its company or
                // revenda.
                throw new Exception($" Código {model.IdPreReserva} de Pré-Reserva já foi utilizado!");
            }

            // Every column, SITUACAO included, comes from the model, and nothing in this method
            // supplies a default for a null property.
            string sql = @"INSERT INTO VEI_PRE_RESERVA(
							ID_PRE_RESERVA,  
							EMPRESA,
							REVENDA,
							TIPO,
							MODELO,
							COR,
							ANO_FABRICACAO,
							ANO_MODELO,
							COMBUSTIVEL,
							VAL_VENDA,
							NRO_PEDIDO,
							COD_VEICULO,
							SITUACAO,  
							SITUACAO_VEICULO,    
							TIPO_CONDICAO_PAG,   
							DTA_PRE_RESERVA,
							NOVO_USADO,
							VENDEDOR_PRE_RESERVA,
							OBSERVACAO,
							CLIENTE,
                            DTA_RESERVA,
                            DTA_FIM_RESERVA) 
						VALUES(
							:IdPreReserva,
							:Empresa,
							:Revenda,
							:Tipo,
							:Modelo,
							:Cor,
							:AnoFabricacao,
							:AnoModelo,
							:Combustivel,
							:ValVenda,
							:NroPedido,
							:CodVeiculo,
							:Situacao,
							:SituacaoVeiculo,
							:TipoCondicaoPagamento,
							:DtaPreReserva,
							:NovoUsado,
							:VendedorPreReserva,
							:Observacao,
							:Cliente,
                            :DtaReserva,
                            :DtaFimReserva)";

            // A positive affected count means the row was inserted.
            if (DbContext.Execute(sql, model) > 0)
            {
                mensagemRetorno = "Registro foi gravado com Sucesso";
            }
            else
            {
                mensagemRetorno = "Nenhum registro foi gravado";
            }

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // Uses operation "I". There is no earlier state to read, so the inserted model fills
            // both the before and after arguments.
            funcoesGerais.GravaLogAlteracao(model.Empresa,
                                            (int)model.Revenda,
                                            "I",
                                            "VEI_PRE_RESERVA",
                                            $"{model.Empresa}-{model.Revenda}-{model.IdPreReserva}",
                                            model,
                                            model);

            return mensagemRetorno;
        }

        /// <summary>
        /// [+] Método que obtem as informações de uma pré reserva com base na empresa, revenda
        /// e id pre-reserva
        /// </summary>
        /// <param name="pFiltro">Filtro de pesquisa</param>
        /// <returns>Obtem uma model de VeiPreReservaResult</returns>
        public VeiPreReservaResult ObterDadosPreReserva(ObterDadosPreReservaRequest pFiltro)
        {
            // All three identifiers are required, but only IdPreReserva filters the query; EMPRESA
            // and REVENDA are not in its WHERE.
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!");
            }

            if (pFiltro.IdPreReserva == 0)
            {
                throw new BeltaroException("Nenhum IdPreReserva informado!");
            }

            // Appends to the shared column list the same joins SQL_VEI_PRERESEVA_VEICULO uses,
            // then filters by id.
            string sql = $@"{ColunasVeiPreReservaVeiculo} from VEI_PRE_RESERVA VPR
                                                                                    left join FAT_CLIENTE FC on (FC.CLIENTE = VPR.CLIENTE)
                                                                                    left join VEI_COR VC on (VC.COR = VPR.COR and
	                                                                                                         VC.EMPRESA = VPR.EMPRESA)
                                                                                    left join VEI_COMBUSTIVEL VCB on (VCB.COMBUSTIVEL = VPR.COMBUSTIVEL)
                                                                                    left join VEI_MODELO VM on (VPR.MODELO = VM.MODELO and 
                                                                                                                VPR.EMPRESA = VM.EMPRESA)
                                                                                    left join FAT_VENDEDOR FVE on (FVE.VENDEDOR = VPR.VENDEDOR_PRE_RESERVA and
	                                                                                                               FVE.EMPRESA = VPR.EMPRESA and
	                                                                                                               FVE.REVENDA = VPR.REVENDA)
                                                                                   left join VEI_VEICULO VEI on (VEI.EMPRESA = VPR.EMPRESA and
                                                                                                                 VEI.VEICULO = VPR.COD_VEICULO)
                                                                                   left join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = VEI.CHASSI) where VPR.ID_PRE_RESERVA = :IdPreReserva";

            // Maps one row to VeiPreReservaResult; with a single row, Ordem is 1.
            return DbContext.Obter<VeiPreReservaResult>(sql, pFiltro);
        }

        /// <summary>
        /// [+] Método que faz o processo de cancelar a reserva
        /// Detalhe: Faz o procedimento de cancelar as reservas epremium feitas anteriormente
        /// </summary>
        /// <param name="request">Request de requisição</param>
        /// <returns>Mensagem de retorno</returns>
        public string CancelarReservaEpre(ModificaVeiPreReservaRequest request)
        {
            // A null Revenda becomes 0, which makes the ObterDadosPreReserva call just below throw
            // "Nenhuma revenda informada!" before anything is updated.
            int? revenda = request.Revenda.HasValue ? Convert.ToInt32(request.Revenda) : 0;

            // Reads the before image of the first update through the joined query, so the log
            // holds descriptions as well as codes.
            VeiPreReservaResult preReservaAnterior = this.ObterDadosPreReserva(new ObterDadosPreReservaRequest()
            {
                Empresa = (int)request.Empresa,
                Revenda = (int)revenda,
                IdPreReserva = request.IdPreReserva
            });

            // Writes the request's situation, whatever it is, and the steps after it depend on
            // that value.
            string sqlPreReserva = @"UPDATE 
									        VEI_PRE_RESERVA
							        SET 
									        SITUACAO = :Situacao
							        WHERE 
									        ID_PRE_RESERVA = :IdPreReserva";

            // null serves as the success flag: it stays null only when the UPDATE matched a row,
            // and each later stage checks for it.
            string mensagemRetorno = DbContext.Execute(sqlPreReserva, request) <= 0 ? "Nenhum registro foi atualizado" : null;

            // Reads the after image of the first update with the same joined query.
            VeiPreReservaResult preReservaAtual = this.ObterDadosPreReserva(new ObterDadosPreReservaRequest()
            {
                Empresa = (int)request.Empresa,
                Revenda = (int)revenda,
                IdPreReserva = request.IdPreReserva
            });

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            funcoesGerais.GravaLogAlteracao((int)request.Empresa,
                                            (int)revenda,
                                            "A",
                                            "VEI_PRE_RESERVA",
                                            $"{request.Empresa}-{revenda}-{request.IdPreReserva}",
                                            preReservaAnterior,
                                            preReservaAtual);

            if (mensagemRetorno is null)
            {
                // BuscaVeiculo returns the row only when it is type 'R' and the situation just
                // written is neither 'C' nor 'O'. For example, request.Situacao 'A' on an 'R' row
                // carries on, while 'C' finds nothing and ends with "Nenhum registro veiculo foi
                // encontrado".
                ModificaVeiPreReservaRequest preReservaVeiculo = this.BuscaVeiculo(request);

                // The null-conditional operator also covers the case where no row is returned.
                if (preReservaVeiculo?.CodVeiculo != null)
                {
                    // Copies the row's client, seller, dates and observation to VEI_VEICULO with
                    // RESERVADO "N". It returns null when the vehicle row was updated; otherwise
                    // its message stops the remaining steps.
                    mensagemRetorno = this.AtualizarInformacoesDoVeiculoNaReserva(preReservaVeiculo.Cliente,
                                                                                        preReservaVeiculo.VendedorPreReserva,
                                                                                        preReservaVeiculo.DtaReserva,
                                                                                        preReservaVeiculo.DtaFimReserva,
                                                                                        preReservaVeiculo.Observacao,
                                                                                        preReservaVeiculo.Empresa,
                                                                                        preReservaVeiculo.CodVeiculo,
                                                                                        "N");

                    // Reads the row again after the vehicle update. The log entry below names
                    // VEI_VEICULO, but both of its images are the pre-reservation fields returned
                    // by BuscaVeiculo, and its key is the pre-reservation key.
                    ModificaVeiPreReservaRequest preReservaVeiculoAtualizado = this.BuscaVeiculo(request);

                    FuncoesGerais funcoesGeraisVeiculo = new FuncoesGerais();
                    funcoesGeraisVeiculo.GravaLogAlteracao(request.Empresa,
                                               (int)revenda,
                                               "A",
                                               "VEI_VEICULO",
                                               $"{request.Empresa}-{revenda}-{request.IdPreReserva}",
                                               preReservaVeiculo,
                                               preReservaVeiculoAtualizado);
                }
                else
                {
                    mensagemRetorno = "Nenhum registro veiculo foi encontrado";
                }

                // Reached only when both the situation update and the vehicle update succeeded.
                if (mensagemRetorno is null)
                {
                    VeiPreReservaResult preReservaAnteriorVEI = this.ObterDadosPreReserva(new ObterDadosPreReservaRequest()
                    {
                        Empresa = (int)request.Empresa,
                        Revenda = (int)revenda,
                        IdPreReserva = request.IdPreReserva
                    });

                    // Sets the row to 'O' whatever situation was written first, so a request with
                    // 'A' ends as 'O'.
                    string sql = @"UPDATE 
						                        VEI_PRE_RESERVA
				                        SET 
						                        SITUACAO = 'O'
				                        WHERE 
						                        ID_PRE_RESERVA = :IdPreReserva";

                    // Binds from preReservaVeiculo, whose IdPreReserva is the same id, and this
                    // message becomes the method's result.
                    mensagemRetorno = DbContext.Execute(sql, preReservaVeiculo) <= 0 ? "Nenhum registro foi atualizado" : "Registro foi atualizado com sucesso";

                    VeiPreReservaResult preReservaAtualVEI = this.ObterDadosPreReserva(new ObterDadosPreReservaRequest()
                    {
                        Empresa = (int)request.Empresa,
                        Revenda = (int)revenda,
                        IdPreReserva = request.IdPreReserva
                    });

                    FuncoesGerais funcoesGeraisPreReservaVeiAtualizado = new FuncoesGerais();
                    // Logs this last change with operation "E", as a separate entry from the "A"
                    // entry for the first update.
                    funcoesGeraisPreReservaVeiAtualizado.GravaLogAlteracao((int)request.Empresa,
                                               (int)revenda,
                                               "E",
                                               "VEI_PRE_RESERVA",
                                               $"{request.Empresa}-{revenda}-{request.IdPreReserva}",
                                               preReservaAnteriorVEI,
                                               preReservaAtualVEI);
                }
            }

            // Every path assigns a message, so null is never returned. The result is one of the
            // two UPDATE messages, the vehicle-not-found message or the vehicle-update message.
            return mensagemRetorno;
        }

        /// <summary>
        /// [+] Método interno responsável por buscar dados sobre o veículo
        /// </summary>
        /// <param name="request">Ideintificador de busca</param>
        /// <returns>O veículo completo</returns>
        private ModificaVeiPreReservaRequest BuscaVeiculo(ModificaVeiPreReservaRequest request)
        {
            // Rows whose SITUACAO is null are excluded too, because NOT (NULL IN (...)) does not
            // evaluate to true in SQL.
            string sql = @"SELECT 
 		                                        VPR.ID_PRE_RESERVA AS IdPreReserva,
 		                                        VPR.COD_VEICULO AS CodVeiculo,
 		                                        VPR.DTA_RESERVA AS DtaReserva,
 		                                        VPR.DTA_FIM_RESERVA AS DtaFimReserva,
 		                                        VPR.CLIENTE AS Cliente,
 		                                        VPR.VENDEDOR_PRE_RESERVA AS VendedorPreReserva,
 		                                        VPR.OBSERVACAO AS Observacao, 
                                                VPR.Empresa AS Empresa,
                                                VPR.Revenda AS Revenda,
                                                VPR.SITUACAO AS Situacao  
                                        FROM    
		                                        vei_pre_reserva VPR
                                        WHERE  
		                                        VPR.tipo = 'R'
                                        AND     
		                                         not VPR.situacao in ('C', 'O')
                                        AND     
		                                        VPR.ID_PRE_RESERVA = :IdPreReserva
                                        ORDER BY 
		                                        VPR.dta_pre_reserva";

            // Binds only the id, through an anonymous object.
            return DbContext.Obter<ModificaVeiPreReservaRequest>(sql, new { IdPreReserva = request.IdPreReserva });
        }

        /// <summary>
        /// [+] Método responsável por atualizar dados na tabela vei_veiculo.
        /// </summary>
        /// <param name="cliente">Cliente da reserva</param>
        /// <param name="vendedor">Vendedor da reserva</param>
        /// <param name="dataInicial">Data inicial da reserva</param>
        /// <param name="dataFim">Data final da reserva</param>
        /// <param name="observacao">Observação da reserva</param>
        /// <param name="empresa">Empresa alvo</param>
        /// <param name="placaVeiculo">Código do veículo</param>
        /// <param name="reservado">Indicador de reservado</param>
        /// <returns>Caso falhar, retorna a mensagem, caso ocorrer sucesso, retorna null</returns>
        private string AtualizarInformacoesDoVeiculoNaReserva(int? cliente, int? vendedor, DateTime? dataInicial, DateTime? dataFim,
                                                                          string observacao, int empresa, string placaVeiculo, string reservado)
        {

            // Each property name of this anonymous object must equal a :name in the SQL, so
            // renaming one means renaming both.
            var param = new
            {
                cliente,
                vendedor,
                dataInicial,
                dataFim,
                observacao,
                empresa,
                placaVeiculo,
                reservado
            };

            // placaVeiculo is compared with VEICULO, and callers pass CodVeiculo. All six
            // reservation columns are overwritten, so null arguments clear them.
            string sqlAtualizarVEI_VEICULOLocalizacao = @"UPDATE 
								                VEI_VEICULO
							                SET
                                                CLIENTE_RESERVA = :cliente,
                                                VENDEDOR_RESERVA = :vendedor,
                                                DTA_RESERVA = :dataInicial,
                                                DTA_FIM_RESERVA = :dataFim,
                                                OBSERVACAO_RESERVA = :observacao,
                                                RESERVADO = :reservado
							                WHERE
								                EMPRESA = :empresa
							                AND
								                VEICULO = :placaVeiculo";

            // Returns null on success, matching the flag convention used in CancelarReservaEpre.
            return DbContext.Execute(sqlAtualizarVEI_VEICULOLocalizacao, param) <= 0 ? "Nenhuma Data no Veiculo foi atualizado" : null;
        }

        /// <summary>
        /// Pushes a reservation onto the vehicle through VeiVeiculoModulo. It loads the vehicle's
        /// current reservation, trims the new observation to 40 characters and passes the old and
        /// new data to AtualizarVeiVeiculoReserva. When ObterDadosReserva finds nothing, nothing is
        /// written. It returns null whenever it completes, and any exception is rethrown as a plain
        /// Exception whose message puts the vehicle code before the original message; the original
        /// is not kept as the inner exception.
        /// </summary>
        private string AtualizarVeiculoNaReserva(VeiVeiculoReservaModel reservaAtual, int usuario, int revenda)
        {
            try
            {
                // Creates a new module with its parameterless constructor; this instance's
                // DbContext is not passed to it.
                VeiVeiculoModulo veiculoModulo = new VeiVeiculoModulo();
                VeiVeiculoReservaModel? veiculoReservaModel = veiculoModulo.ObterDadosReserva((int)reservaAtual.Empresa, reservaAtual.Veiculo);
                // When there is no current reservation data for the company and vehicle, there is
                // nothing to update, and the method still returns null.
                if (veiculoReservaModel is not null)
                {
                    if (reservaAtual.ObservacaoReserva != null && reservaAtual.ObservacaoReserva.Length > 40)
                    {
                        // The range [..40] keeps the first 40 characters, so a 55-character note
                        // loses its last 15. The caller's model is changed in place.
                        reservaAtual.ObservacaoReserva = reservaAtual.ObservacaoReserva![..40];
                    }
                    // Passes the vehicle's current data first, then the new reservation, then
                    // revenda and user.
                    veiculoModulo.AtualizarVeiVeiculoReserva(veiculoReservaModel, reservaAtual, revenda, usuario);
                }
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao reservar o veículo " + reservaAtual.Veiculo + ". " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when the scalar equals 1, which "select 1" yields when a row with this
        /// id exists. Company and revenda are not part of the check.
        /// </summary>
        private bool IdPreReservaJaUtilizado(int idPreReserva)
        {
            string sql = @"select 1 from VEI_PRE_RESERVA where ID_PRE_RESERVA = :idPreReserva";
            return DbContext.ObterScalar<int>(sql, new { idPreReserva }) == 1;
        }

        /// <summary>
        /// Moves the waiting queue forward after reservation idReserva changes. The row is loaded
        /// first because its vehicle, model, colour, year and new/used values drive the queue
        /// query. If the vehicle has rows in situation 'A', only the earliest of them is promoted.
        /// Otherwise only the earliest non-cancelled type 'P' row of the same company with the
        /// same model, colour, manufacturing year and new/used value is promoted.
        /// </summary>
        public void AjustarFilaDeReserva(int idReserva, string veiculoSituacao, int? usuario, DateTime? dataInicial, DateTime? dataFinal)
        {
            // The property name idReserva matches the :idReserva parameter below.
            var paramsReservaAtualizar = new
            {
                idReserva
            };

            string sqlReservaAtualizar = @"SELECT 
 		                                        VPR.ID_PRE_RESERVA AS IdPreReserva,
 		                                        VPR.COD_VEICULO AS CodVeiculo,
 		                                        VPR.DTA_RESERVA AS DtaReserva,
                                                VPR.TIPO AS Tipo,
                                                VPR.MODELO AS Modelo,
                                                VPR.COR AS Cor,
 		                                        VPR.DTA_FIM_RESERVA AS DtaFimReserva,
 		                                        VPR.CLIENTE AS Cliente,
 		                                        VPR.VENDEDOR_PRE_RESERVA AS VendedorPreReserva,
 		                                        VPR.OBSERVACAO AS Observacao, 
                                                VPR.Empresa AS Empresa,
                                                VPR.Revenda AS Revenda,
                                                VPR.SITUACAO AS Situacao,
                                                VPR.ANO_FABRICACAO AS AnoFabricacao,
                                                VPR.NOVO_USADO AS NovoUsado
                                        FROM    
		                                        vei_pre_reserva VPR
                                        WHERE  
                                                VPR.ID_PRE_RESERVA = :idReserva
                                        ORDER BY 
		                                        VPR.dta_pre_reserva";

            // The row must exist, because a null result makes the next step throw
            // NullReferenceException on request.Empresa. Its Situacao is the value after any write
            // the caller already made, for example 'C' on the cancel path.
            ModificaVeiPreReservaRequest request = DbContext.Obter<ModificaVeiPreReservaRequest>(sqlReservaAtualizar, paramsReservaAtualizar);

            // Holds the columns shared by both queue queries; the WHERE is appended next, then the
            // ORDER BY. The trailing space keeps the concatenated clauses apart.
            string sqlPreReservasVeiculo = "SELECT "
                                                + @"VPR.ID_PRE_RESERVA AS IdPreReserva,
 		                                        VPR.COD_VEICULO AS CodVeiculo,
 		                                        VPR.DTA_RESERVA AS DtaReserva,
 		                                        VPR.DTA_FIM_RESERVA AS DtaFimReserva,
 		                                        VPR.CLIENTE AS Cliente,
 		                                        VPR.VENDEDOR_PRE_RESERVA AS VendedorPreReserva,
 		                                        VPR.OBSERVACAO AS Observacao, 
                                                VPR.Empresa AS Empresa,
                                                VPR.Revenda AS Revenda,
                                                VPR.SITUACAO AS Situacao  
                                        FROM    
		                                        vei_pre_reserva VPR ";

            // Chooses the queue: rows waiting ('A') on this exact vehicle take priority. A null
            // CodVeiculo matches no row in that check, so the model-based queue is used.
            if (VerificarPossuiVeiculoAguardando(request.Empresa, request.CodVeiculo))
            {
                // Binds CodVeiculo and Empresa from the loaded row.
                sqlPreReservasVeiculo += @"WHERE VPR.SITUACAO = 'A' AND VPR.COD_VEICULO =:CodVeiculo AND VPR.EMPRESA = :Empresa ";
            }
            else
            {
                // Its Empresa, Modelo, Cor, AnoFabricacao and NovoUsado parameters are bound from
                // the row loaded above.
                sqlPreReservasVeiculo += @"WHERE VPR.SITUACAO !='C' AND VPR.MODELO =:Modelo AND VPR.COR = :Cor AND VPR.ANO_FABRICACAO = :AnoFabricacao AND VPR.NOVO_USADO = :NovoUsado AND TIPO = 'P' AND VPR.EMPRESA = :Empresa ";
            }

            // Sorts by oldest DTA_PRE_RESERVA first, so the head of the list is the row that gets
            // the vehicle.
            sqlPreReservasVeiculo += @"ORDER BY VPR.dta_pre_reserva";

            // The loaded row object also serves as the parameter source.
            IList<ModificaVeiPreReservaRequest> filaReservasParaAtualizar = DbContext.ObterLista<ModificaVeiPreReservaRequest>(sqlPreReservasVeiculo, request, null, true);

            // Null dates fall back to the current time. On the cancel path, which passes the
            // request's possibly null dates, the promoted row can therefore get the same instant
            // as its start and end.
            DateTime data_inicial = dataInicial ?? DateTime.Now;
            DateTime data_final = dataFinal ?? DateTime.Now;

            // An empty queue falls through to the else branch, which decides from the previous and
            // current situation of the changed row.
            if (filaReservasParaAtualizar.Count != 0)
            {
                foreach (ModificaVeiPreReservaRequest pre_reserva in filaReservasParaAtualizar)
                {
                    // Copies only the id, company and revenda. The end date comes from the third
                    // argument, so no DtaFimReserva is needed on this object.
                    this.AtualizarDatasPreReserva(new ModificaVeiPreReservaRequest
                    {
                        IdPreReserva = pre_reserva.IdPreReserva,
                        Empresa = pre_reserva.Empresa,
                        Revenda = pre_reserva.Revenda
                    }, data_inicial, data_final);

                    // codVeiculo is null, so AtualizaSituacao updates only the promoted row.
                    this.AtualizaSituacao('O', pre_reserva.IdPreReserva, null);

                    // Links the promoted row to the changed row's vehicle and sets its type to
                    // 'R'. In the model-based queue, this is how a 'P' row for the same model,
                    // colour, year and new/used value receives a concrete vehicle.
                    this.AtualizaCodVeiculoTipo(pre_reserva.IdPreReserva, 'R', request.CodVeiculo);

                    // Client, seller and observation come from the promoted row; the vehicle comes
                    // from the changed row, and the dates are the ones computed above.
                    VeiVeiculoReservaModel veiculoReservaModel = new VeiVeiculoReservaModel
                    {
                        Empresa = pre_reserva.Empresa,
                        Veiculo = request.CodVeiculo,
                        ClienteReserva = pre_reserva.Cliente,
                        EmpresaVendedorReserva = (int)pre_reserva.Empresa,
                        RevendaVendedorReserva = pre_reserva.Revenda,
                        VendedorReserva = pre_reserva.VendedorPreReserva,
                        DtaReserva = data_inicial,
                        DtaFimReserva = data_final,
                        ObservacaoReserva = pre_reserva.Observacao,
                        Reservado = 'S'
                    };

                    // Casts Revenda from the promoted row, so a null Revenda throws
                    // InvalidOperationException here.
                    this.AtualizarVeiculoNaReserva(veiculoReservaModel, usuario.GetValueOrDefault(), (int)pre_reserva.Revenda);

                    // The loop stops after the first row, so the vehicle goes to one customer only.
                    return;
                }
            }
            else
            {
                // With no queue, only two combinations act. A row that was 'O' before the call and
                // is now 'C' clears the vehicle: every reservation field is null and Reservado is
                // 'N'.
                if (veiculoSituacao == "O" && request.Situacao == 'C')
                {
                    this.AtualizarVeiculoNaReserva(new VeiVeiculoReservaModel
                    {
                        Empresa = request.Empresa,
                        Veiculo = request.CodVeiculo,
                        ClienteReserva = null,
                        EmpresaVendedorReserva = null,
                        RevendaVendedorReserva = null,
                        VendedorReserva = null,
                        DtaReserva = null,
                        DtaFimReserva = null,
                        ObservacaoReserva = null,
                        Reservado = 'N'
                    }, usuario.GetValueOrDefault(), (int)request.Revenda);
                    // Returns at once, so the next branch is not evaluated.
                    return;
                }
                else
                {
                    // A row that was 'O' and is still 'O', as on the date-change path, reserves
                    // the vehicle again for its own client with the new dates. Any other
                    // combination, such as a previous 'A', leaves the vehicle unchanged.
                    if (veiculoSituacao == "O" && request.Situacao == 'O')
                    {
                        VeiVeiculoReservaModel veiculoReservaModel = new VeiVeiculoReservaModel
                        {
                            Empresa = request.Empresa,
                            Veiculo = request.CodVeiculo,
                            ClienteReserva = request.Cliente,
                            EmpresaVendedorReserva = (int)request.Empresa,
                            RevendaVendedorReserva = request.Revenda,
                            VendedorReserva = request.VendedorPreReserva,
                            DtaReserva = data_inicial,
                            DtaFimReserva = data_final,
                            ObservacaoReserva = request.Observacao,
                            Reservado = 'S'
                        };

                        this.AtualizarVeiculoNaReserva(veiculoReservaModel, usuario.GetValueOrDefault(), (int)request.Revenda);
                    }
                }
            }
        }

        /// <summary>
        /// Moves dataCarrega forward by the working time between dataInicial and dataFinal. The
        /// result is kept inside the working-hour window of dataCarrega's day and pushed past days
        /// the calendar marks "F" or as holidays. A VEI_PARAMETRO row for the company and revenda
        /// is required, since a null Jornada makes the window lines throw.
        /// </summary>
        public DateTime CalculaHora(int empresa, int revenda, DateTime dataInicial, DateTime dataFinal, DateTime dataCarrega)
        {
            // The calendar type of dataCarrega's day decides whether ObterHorarioJornada returns
            // weekday or Saturday hours.
            string tipoDataInicial = this.ObterTipoDeData(empresa, revenda, dataCarrega.Date);
            Jornada horario_data_inicial = this.ObterHorarioJornada(empresa, revenda, tipoDataInicial);

            // Builds the window on dataCarrega's date from the configured hour and minute, with
            // seconds at 0. For example, a day D at 14:25 with hours 08:00–18:00 gives D 08:00 and
            // D 18:00.
            DateTime dataInicialJornada = new DateTime(dataCarrega.Year, dataCarrega.Month, dataCarrega.Day, horario_data_inicial.HorarioInicial.Hour, horario_data_inicial.HorarioInicial.Minute, 00);
            DateTime dataFinalJornada = new DateTime(dataCarrega.Year, dataCarrega.Month, dataCarrega.Day, horario_data_inicial.HorarioFinal.Hour, horario_data_inicial.HorarioFinal.Minute, 00);

            DateTime atualizaData;

            // Holds working copies of the window; dataInicialAux is reassigned when the result
            // rolls over.
            var dataFinalAux = dataFinalJornada;
            var dataInicialAux = dataInicialJornada;

            // Compares only the hour. A start whose hour equals the window's end hour, such as
            // 18:40 against an 18:00 end, is moved to dataFinal's day at that day's opening time.
            if (dataInicial.Hour == dataFinalAux.Hour)
            {
                Jornada horario = this.ObterHorarioJornada(empresa, revenda, this.ObterTipoDeData(empresa, revenda, dataFinal.Date));

                // Uses the hours for dataFinal's calendar type, which can differ from
                // dataCarrega's, for example Saturday against a weekday.
                dataInicial = new DateTime(dataFinal.Year,
                                                                                    dataFinal.Month,
                                                                                    dataFinal.Day,
                                                                                     horario.HorarioInicial.Hour,
                                                                                    horario.HorarioInicial.Minute, 00);
            }

            // The window values passed here carry dataCarrega's date, and CalculaDiferencaHorario
            // compares them as full date-times.
            TimeSpan tempo = CalculaDiferencaHorario(dataInicial, dataFinal, dataFinalAux, dataInicialAux);
            // Adds only the Hours, Minutes and Seconds components of tempo, so a whole-day part is
            // not carried: 26 hours adds 2 hours.
            atualizaData = dataCarrega.AddHours(tempo.Hours);
            atualizaData = atualizaData.AddMinutes(tempo.Minutes);
            atualizaData = atualizaData.AddSeconds(tempo.Seconds);

            // A result outside dataCarrega's window, either after its end or before its start,
            // rolls over to the next day.
            if ((atualizaData > dataFinalAux) || (atualizaData < dataInicialAux))
            {
                // Measures the overflow past the window end: 19:30 against 18:00 gives 1 h 30 min,
                // and a result before the start gives a negative span.
                var diferencaEntreHoraCalculadaEHoraFinalTurno = atualizaData.Subtract(dataFinalAux);
                // The next day's opening time comes from dataFinal's calendar type.
                Jornada horario = this.ObterHorarioJornada(empresa, revenda, this.ObterTipoDeData(empresa, revenda, dataFinal.Date));

                dataInicialAux = new DateTime(atualizaData.Year, atualizaData.Month, atualizaData.Day, horario.HorarioInicial.Hour, horario.HorarioInicial.Minute, 00);
                dataInicialAux = dataInicialAux.AddDays(1);
                // For example, with hours 08:00–18:00, 16:00 plus 3 h gives 19:00, an overflow of
                // 1 h, so the result is 09:00 on the next day.
                atualizaData = dataInicialAux.AddHours(diferencaEntreHoraCalculadaEHoraFinalTurno.Hours);
                atualizaData = atualizaData.AddMinutes(diferencaEntreHoraCalculadaEHoraFinalTurno.Minutes);
                atualizaData = atualizaData.AddSeconds(diferencaEntreHoraCalculadaEHoraFinalTurno.Seconds);
            }
            
		    bool verificaFeriadoOuDomingo = true;

            // Each pass queries the calendar twice and moves one day forward, keeping the time of
            // day, until a day is neither type "F" nor has a TIPO_FERIADO value. The day it lands
            // on is not checked against its own window again.
            while (verificaFeriadoOuDomingo)
            {
                string tipoDataCalculada = this.ObterTipoDeData(empresa, revenda, atualizaData.Date);
                string tipoFeriado = this.ObterTipoDeFeriado(empresa, revenda, atualizaData.Date);

                // A null calendar type counts as a working day, because only "F" or a non-null
                // holiday value moves the date.
                if ((tipoDataCalculada == "F") || (tipoFeriado != null))
                {
                    atualizaData = atualizaData.AddDays(1);
                    verificaFeriadoOuDomingo = true;
                }
                else
                {
                    verificaFeriadoOuDomingo = false;
                }
            }

            return atualizaData;
        }

        /// <summary>
        /// Measures the time between horaInicial and horaFinal. On the same date it is the plain
        /// difference. Across dates it is (finalTurno − horaInicial) + (horaFinal − inicioTurno):
        /// what is left of the window after the start plus what was used of it before the end.
        /// </summary>
        public TimeSpan CalculaDiferencaHorario(DateTime horaInicial, DateTime horaFinal, DateTime finalTurno, DateTime inicioTurno)
        {
            TimeSpan tempo = horaFinal.Subtract(horaInicial);

            if (horaInicial.Date == horaFinal.Date)
            {
                inicioTurno = new DateTime(horaInicial.Year, horaInicial.Month, horaInicial.Day, inicioTurno.Hour, inicioTurno.Minute, 0);
                finalTurno = new DateTime(horaFinal.Year, horaFinal.Month, horaFinal.Day, finalTurno.Hour, finalTurno.Minute, 0);
            }
            if (horaInicial.Date != horaFinal.Date)
            {
                // Example: with finalTurno at 18:00 on the first day and inicioTurno at 08:00 on
                // the last, 15:00 to 10:00 the next day gives 3 h + 2 h = 5 h. All values are full
                // date-times, so if inicioTurno carries the first day instead, the second part
                // counts 26 h.
                tempo = finalTurno.Subtract(horaInicial);
                tempo += horaFinal.Subtract(inicioTurno);
            }

            return tempo;
        }

        /// <summary>
        /// Sets only DTA_RESERVA and DTA_FIM_RESERVA of one row, found by id. The end is the
        /// explicit argument when given, otherwise request.DtaFimReserva; if that is also null,
        /// Convert.ToDateTime returns DateTime.MinValue and that value is stored.
        /// </summary>
        public string AtualizarDatasPreReserva(ModificaVeiPreReservaRequest request, DateTime DtaReserva, DateTime? _DtaFimReserva = null)
        {
            string mensagemRetorno = string.Empty;

            string sql = @"UPDATE
                                VEI_PRE_RESERVA
                            SET
                                DTA_RESERVA = :DtaReserva,
                                DTA_FIM_RESERVA = :DtaFimReserva
                            WHERE
                                ID_PRE_RESERVA = :IdPreReserva";

            DateTime DtaFimReserva = _DtaFimReserva.HasValue ? Convert.ToDateTime(_DtaFimReserva) : Convert.ToDateTime(request.DtaFimReserva);

            // Carries the parameters in a new object, so the caller's request is not modified.
            ModificaVeiPreReservaRequest dados = new ModificaVeiPreReservaRequest
            {
                DtaReserva = DtaReserva,
                DtaFimReserva = DtaFimReserva,
                IdPreReserva = request.IdPreReserva,
                Empresa = request.Empresa,
                Revenda = request.Revenda
            };

            // The messages say "gravado" even though this is an UPDATE; a positive count means the
            // row matched.
            if (DbContext.Execute(sql, dados) > 0)
            {
                mensagemRetorno = "Registro foi gravado com Sucesso";
            }
            else
            {
                mensagemRetorno = "Nenhum registro foi gravado";
            }

            // A null Revenda becomes 0 for the cast and the key.
            int? revenda = request.Revenda.HasValue ? Convert.ToInt32(request.Revenda) : 0;

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // The before image is the incoming request, not a row read from the table, and the
            // after image holds only the dates, id, company and revenda.
            funcoesGerais.GravaLogAlteracao(request.Empresa,
                                            (int)revenda,
                                            "A",
                                            "VEI_PRE_RESERVA",
                                            $"{request.Empresa}-{revenda}-{request.IdPreReserva}",
                                            request,
                                            dados);

            return mensagemRetorno;
        }

        /// <summary>
        /// Picks working hours from VEI_PARAMETRO for the company and revenda. Calendar types "N"
        /// and "F" use the weekday columns. Any other value, null included, tries the Saturday
        /// columns first and falls back to the weekday ones when that read yields null.
        /// </summary>
        public Jornada ObterHorarioJornada(int empresa, int? revenda, string tipoData)
        {
            Jornada retorno;

            string sql = @"SELECT 
	                                        vp.JORNADA_RES_INI AS HorarioInicial,
	                                        vp.JORNADA_RES_FIM AS HorarioFinal
                                        FROM 
	                                        VEI_PARAMETRO vp 
                                        WHERE 
	                                        vp.EMPRESA = :empresa 
                                        AND 
	                                        vp.REVENDA = :revenda";

            string sqlSabado = @"SELECT 
	                                        vp.JORNADA_RES_SAB_INI AS HorarioInicial,
	                                        vp.JORNADA_RES_SAB_FIM AS HorarioFinal 
                                        FROM 
	                                        VEI_PARAMETRO vp 
                                        WHERE 
	                                        vp.EMPRESA = :empresa 
                                        AND 
	                                        vp.REVENDA = :revenda";

            if (tipoData != "N" && tipoData != "F")
            {
                retorno = DbContext.Obter<Jornada>(sqlSabado, new { empresa, revenda });

                if (retorno == null)
                {
                    retorno = DbContext.Obter<Jornada>(sql, new { empresa, revenda });
                }
            }
            else
            {
                retorno = DbContext.Obter<Jornada>(sql, new { empresa, revenda });
            }

            return retorno;
        }

        /// <summary>
        /// Reads TIPO_DA_DATA for one calendar day. FENLEMEXUtils.PreparaSqlGravaData writes the
        /// date into the SQL as a literal instead of a bound parameter. Callers pass .Date, so only
        /// the day matters.
        /// </summary>
        public string ObterTipoDeData(int empresa, int? revenda, DateTime data)
        {
            string sql = @"SELECT 
                                gc.TIPO_DA_DATA
                            FROM 
                                GER_CALENDARIO gc 
                            WHERE 
                                gc.EMPRESA = :empresa 
                            AND 
                                gc.REVENDA = :revenda
                            AND
                            	gc.DTA_CALENDARIO = " + FENLEMEXUtils.PreparaSqlGravaData(data);

            return DbContext.ObterScalar<string>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// Performs the same lookup for TIPO_FERIADO; CalculaHora skips any day where this is not
        /// null.
        /// </summary>
        public string ObterTipoDeFeriado(int empresa, int? revenda, DateTime data)
        {
            string sql = @"SELECT 
                                gc.TIPO_FERIADO
                            FROM 
                                GER_CALENDARIO gc 
                            WHERE 
                                gc.EMPRESA = :empresa 
                            AND 
                                gc.REVENDA = :revenda
                            AND
                            	gc.DTA_CALENDARIO = " + FENLEMEXUtils.PreparaSqlGravaData(data);

            return DbContext.ObterScalar<string>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// Returns the pre-reservation row's own SITUACAO as a string, such as "O", not a value
        /// from VEI_VEICULO; ModificarStatusVeiPreReserva compares it with "O".
        /// </summary>
        public string BuscaSituacaoVeiculo(int idPreReserva)
        {
            string sqlPreReservasVeiculo = @"SELECT
                                                VPR.SITUACAO 
                                        FROM    
		                                        vei_pre_reserva VPR
                                        WHERE
                                                ID_PRE_RESERVA = :idPreReserva";

            return DbContext.Obter<string>(sqlPreReservasVeiculo, new { idPreReserva });
        }

        /// <summary>
        /// Reads the stored reservation start and end of one row; ModificarStatusVeiPreReserva
        /// keeps this start when it rewrites the dates.
        /// </summary>
        public PeriodoReserva BuscaDatasDaReservaVeiculo(int idPreReserva)
        {
            string sqlPreReservasVeiculo = @"SELECT
                                                VPR.DTA_RESERVA AS DtaReserva,
                                                VPR.DTA_FIM_RESERVA AS DtaFimReserva 
                                        FROM    
		                                        vei_pre_reserva VPR
                                        WHERE
                                                ID_PRE_RESERVA = :idPreReserva";

            return DbContext.Obter<PeriodoReserva>(sqlPreReservasVeiculo, new { idPreReserva });
        }

        /// <summary>
        /// Writes a situation in one of two modes. Without codVeiculo, only row idPreReserva
        /// changes. With codVeiculo, every other row of that vehicle changes instead: ('D', 10,
        /// "V1") updates all rows with COD_VEICULO "V1" except id 10, and leaves row 10 as it is.
        /// </summary>
        public string AtualizaSituacao(char? situacao, int idPreReserva, string codVeiculo = null)
        {
            string sqlAtualizarVeiPreReservaTipoR = @"UPDATE 
								        VEI_PRE_RESERVA
							        SET 
								        SITUACAO = :situacao";

            // An empty string counts as absent, the same as null.
            if (String.IsNullOrEmpty(codVeiculo))
            {
                sqlAtualizarVeiPreReservaTipoR += @" WHERE ID_PRE_RESERVA = :idPreReserva";
            }
            else
            {
                sqlAtualizarVeiPreReservaTipoR += @" WHERE COD_VEICULO = :codVeiculo AND ID_PRE_RESERVA != :idPreReserva";
            }

            // Returns the success message whether one row or several change; zero rows gives the
            // failure message.
            return DbContext.Execute(sqlAtualizarVeiPreReservaTipoR, new { situacao, idPreReserva, codVeiculo }) <= 0 ? "Nenhum registro foi atualizado" : "Registro atualizado com sucesso.";
        }

        /// <summary>
        /// Sets the type and vehicle code of one row. It returns null on success and a message when
        /// no row matched, following the null-as-success convention.
        /// </summary>
        public string AtualizaCodVeiculoTipo(int idPreReserva, char tipo, string veiculo)
        {
            string sqlAtualizarVeiPreReservaTipoR = @"UPDATE 
								        VEI_PRE_RESERVA
							        SET 
								        TIPO = :tipo,
                                        COD_VEICULO = :veiculo
                                     WHERE 
                                        ID_PRE_RESERVA = :idPreReserva";

            return DbContext.Execute(sqlAtualizarVeiPreReservaTipoR, new { tipo, veiculo, idPreReserva }) <= 0 ? "Nenhum registro foi atualizado" : null;
        }

        /// <summary>
        /// Lists pre-reservations for one company, revenda and type, narrowed by optional filters.
        /// It throws BeltaroException when the company, revenda or type is missing and also when
        /// nothing matches, so callers never receive an empty list.
        /// </summary>
        public List<VeiPreReservaResult> ObterPreReserva(ObterPreReservarRequest pFiltro)
        {
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!");
            }

            if (String.IsNullOrEmpty(pFiltro.Tipo))
            {
                throw new BeltaroException("Nenhum tipo informado!");
            }

            string where = $@" where VPR.empresa = :Empresa and VPR.revenda = :Revenda and VPR.tipo = :Tipo
                                                                                           {(!string.IsNullOrEmpty(pFiltro.EstadoVeiculo) && pFiltro.EstadoVeiculo != "T" ? " and VPR.novo_usado = :EstadoVeiculo " : "")}
                                                                                           {(!string.IsNullOrEmpty(pFiltro.Modelo) ? " and   VPR.modelo = :Modelo " : "")}
                                                                                           {(pFiltro.Cliente > 0 ? " and   VPR.cliente = :Cliente " : "")}
                                                                                           {(pFiltro.Proposta > 0 ? " and   VPR.nro_pedido = :Proposta " : "")}
                                                                                           {(pFiltro.Situacao != 'T' ? " and   coalesce(VPR.situacao,'A') = :Situacao " : "")}
                                                                                           {(pFiltro.Vendedor > 0 ? " and   VPR.vendedor_pre_reserva = :Vendedor " : "")}
                                                                                           {(!string.IsNullOrEmpty(pFiltro.Chassi) ? " and   vei.chassi like :Chassi " : "")}
                                                                                           {(!string.IsNullOrEmpty(pFiltro.Placa) ? " and   ofs.placa like :Placa " : "")}
                                                                                           {(!string.IsNullOrEmpty(pFiltro.CodVeiculo) ? " and   vpr.cod_veiculo like :CodVeiculo " : "")}
                                                                                    order by VPR.dta_pre_reserva";

            // The base query already ends with its joins, so the WHERE is appended directly.
            string query = SQL_VEI_PRERESEVA_VEICULO + where;

            // pFiltro supplies every parameter by property name, so a renamed property must be
            // renamed in the SQL too.
            var busca = DbContext.ObterLista<VeiPreReservaResult>(query, pFiltro, null, true);

            if (!busca.Any())
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");

            return busca;
        }

        /// <summary>
        /// Changes the situation of the pre-reservation tied to a vehicle code. It takes the oldest
        /// type 'R', non-cancelled row for that code, maps the status to 'A', 'D', 'O' or 'C' and
        /// passes a minimal request to ModificarStatusVeiPreReserva. An empty code, no matching row
        /// or any exception returns "".
        /// </summary>
        public string AlteraStatusVeiculo(int empresa, int revenda, int usuario, string veiculo, StatusPreReserva status, DateTime? dtaFimReserva = null)
        {
            if (!String.IsNullOrEmpty(veiculo))
            {
                try
                {
                    // The row is not filtered by company or revenda; when several rows match, the
                    // first in DTA_PRE_RESERVA order is used.
                    string sql = "select vpr.id_pre_reserva\n" +
                              "from   vei_pre_reserva vpr\n" +
                              "where vpr.tipo = 'R' and\n" +
                              "vpr.situacao <> 'C' and\n" +
                              "vpr.cod_veiculo = :veiculo\n" +
                              "order  by vpr.dta_pre_reserva ";
                    // ExecuteScalar takes the first column of the first row, which here is the
                    // oldest match.
                    int? id_pre_reserva = DbContext.ExecuteScalar<int?>(sql, new { veiculo });

                    if (id_pre_reserva.HasValue)
                    {
                        char? situacao = null;
                        // Any other enum value leaves situacao null, and it is still passed on.
                        switch (status)
                        {
                            case StatusPreReserva.Aguardando:
                                situacao = 'A';
                                break;
                            case StatusPreReserva.VeicOutraPreRes:
                                situacao = 'D';
                                break;
                            case StatusPreReserva.Confirmado:
                                situacao = 'O';
                                break;
                            case StatusPreReserva.Cancelado:
                                situacao = 'C';
                                break;
                        }

                        // Sets only the id, company, revenda, user, situation and end date;
                        // DtaReserva and the other request fields stay at their defaults.
                        ModificaVeiPreReservaRequest request = new ModificaVeiPreReservaRequest
                        {
                            IdPreReserva = id_pre_reserva ?? 0,
                            Empresa = (int)empresa,
                            Revenda = revenda,
                            Usuario = usuario,
                            Situacao = situacao,
                            DtaFimReserva = dtaFimReserva
                        };

                        return this.ModificarStatusVeiPreReserva(request);
                    }
                }
                catch { }
            }
            return "";
        }

        /// <summary>
        /// [+] Método que tem por finalidade buscar os dados de um veículo
        /// e inserir na tabela de reserva com informações provenentes da busca.
        /// </summary>
        /// <param name="empresa">Empresa requisitada.</param>
        /// <param name="revenda">Revenda requisitada.</param>
        /// <param name="veiculo">Chassi do veículo desejado.</param>
        /// <param name="cliente">Código do cliente q esta reservado.</param>
        /// <param name="vendedor">Código do vendedor.</param>
        /// <returns>Se o veículo ja estiver cadastrado retorna um erro, caso contrario retorna o ID da nova reserva no VEI_PRE_RESERVA.</returns>
        public string InserirReserva(int empresa, int revenda, string veiculo,
                                        int? cliente = null, int? vendedor = null)
        {
            // Reads the vehicle with vei_modelo and ofi_ficha_seguimento through inner joins, so a
            // vehicle missing either is not found and the method returns null. The payment type is
            // 'C' when a consortium administrator is set, else 'F' when a finance company is set,
            // else 'A'. EmEstoque is 'S' when the vehicle's situation has a vei_situacao row with
            // localizacao 'E'.
            string sql = @"select  v.veiculo CodVeiculo,
                              fs.ano_fabricacao AnoFabricacao,
                              fs.ano_modelo AnoModelo,
                              v.cor Cor,
                              v.novo_usado NovoUsado,
                              v.modelo Modelo,
                              fs.combustivel Combustivel,
                              vm.des_modelo DesModelo,
                              vn.val_veiculo ValVenda,
                              v.cliente_reserva Cliente,
                              case
      
                                  when vn.administradora_consorcio_negoc is not null then
                                  'C'
                                when vn.financeira is not null then
                                  'F'
                                else
                                  'A'
                              end TipoCondicaoPag,
                              v.vendedor_reserva VendedorPreReserva,
                              case
                                when exists(select  1
                                            from    vei_situacao vssub
                                            where   vssub.situacao = v.situacao
                                            and     vssub.empresa = v.empresa
                                            and     vssub.localizacao = 'E') then
                                  'S'
                                else
                                  'N'
                              end EmEstoque,
                              v.dta_reserva DtaReserva,
                              v.dta_fim_reserva DtaFimReserva
                     from    vei_veiculo v
                      inner   join vei_modelo vm
                      on      vm.modelo = v.modelo
                      and     vm.empresa = v.empresa
                      inner   join ofi_ficha_seguimento fs
                      on      fs.chassi = v.chassi
                      left    join vei_negociacao vn
                      on      vn.empresa = fs.empresa
                      and     vn.revenda = fs.revenda
                   
                      where     v.empresa = :empresa
                      and       v.revenda = :revenda
                      and       v.veiculo = :veiculo
                   ";

            VeiPreReservaModel model = DbContext.Obter<VeiPreReservaModel>(sql, new { empresa, revenda, veiculo });

            // The later steps run only when the vehicle row was found.
            if (model is not null)
            {
                // Company and revenda come from the arguments. Tipo is preset to 'R', so
                // CadastrarVeiPreReserva does not derive it.
                model.Empresa = empresa;
                model.Revenda = revenda;
                model.Tipo = 'R';
                // Takes the proposal number for the vehicle in the same company and revenda,
                // skipping situations '8' and '9'. The inner joins require the proposal to reach a
                // client through its contact.
                model.NroPedido = this.DbContext.ObterScalar<int?>("select  vp.proposta\n" +
                                                                              "from    vei_proposta vp\n" +
                                                                              "inner   join cac_contato ct\n" +
                                                                              "on      ct.contato = vp.contato\n" +
                                                                              "and     ct.empresa = vp.empresa\n" +
                                                                              "and     ct.revenda = vp.revenda\n" +
                                                                              "inner   join fat_cliente cl\n" +
                                                                              "on      cl.cliente = ct.cliente\n" +
                                                                              "where   vp.veiculo = :veiculo\n" +
                                                                              "and     vp.empresa = :empresa\n" +
                                                                              "and     vp.revenda = :revenda\n" +
                                                                              "and     (not vp.situacao in ('8', '9'))",
                                                                              new { veiculo, empresa, revenda });
                // The argument wins, then the vehicle's reserved client, then 0: a null cliente
                // with a stored 77 gives 77.
                model.Cliente = cliente.GetValueOrDefault(model.Cliente.GetValueOrDefault(0));
                model.VendedorPreReserva = vendedor.GetValueOrDefault(model.VendedorPreReserva.GetValueOrDefault(0));
                // Allocates the id here with BuscaProximoNumeroTran. Because it is non-zero,
                // CadastrarVeiPreReserva keeps it and only checks that it is unused.
                model.IdPreReserva = new FuncoesGerais().BuscaProximoNumeroTran(1, 1, "VEI_PRE_RESERVA", "ID_PRE_RESERVA");

                // CadastrarVeiPreReserva performs the insert, the vehicle mirror when the
                // situation is 'O', and the log, and its message is returned.
                return this.CadastrarVeiPreReserva(model);
            }
            // Returns null when no vehicle matched the company, revenda and code.
            return null;
        }

        /// <summary>
        /// Returns true when the scalar id of a waiting ('A') row for this company and vehicle is
        /// above zero. AjustarFilaDeReserva uses it to choose the vehicle-specific queue.
        /// </summary>
        public bool VerificarPossuiVeiculoAguardando(int empresa, string codVeiculo)
        {
            var parametros = new
            {
                empresa,
                codVeiculo
            };

            string sql = @"SELECT 
 		                        VPR.ID_PRE_RESERVA  
                            FROM    
		                        vei_pre_reserva VPR
                            WHERE  
		                        VPR.EMPRESA = :empresa
		                    AND 
		                        VPR.SITUACAO = 'A' 
		                    AND 
		                        VPR.COD_VEICULO = :codVeiculo";

            return DbContext.ObterScalar<int>(sql, parametros) > 0;
        }

        /// <summary>
        /// Reads COD_VEICULO of one row; ModificarStatusVeiPreReserva passes it to
        /// VerificaCadastroVeiculo.
        /// </summary>
        public string ObterCodigoVeiculo(int idPrereserva)
        {
            string sql = @"SELECT 
								    COD_VEICULO 
							FROM 
								VEI_PRE_RESERVA 
							WHERE 
								ID_PRE_RESERVA = :idPrereserva";

            return DbContext.ObterScalar<string>(sql, new { idPrereserva });
        }

        /// <summary>
        /// [+] Método responsável por obter uma lista de 
        /// registros que contém na tabela VEI_PRE_RESERVA
        /// </summary>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public List<VeiPreReservaCompletoModel> ObterListaVeiPreReserva(IDbTransaction transaction = null)
        {
            // Has no WHERE, so it returns every row of every company and revenda. Its
            // TipoCondicaoPag alias matches VeiPreReservaCompletoModel, not the
            // TipoCondicaoPagamento alias used in the other queries.
            string sql = @"SELECT 
						ID_PRE_RESERVA IdPreReserva,
						EMPRESA Empresa,
						REVENDA Revenda,
						TIPO Tipo,
						MODELO Modelo,
						COR Cor,
						ANO_FABRICACAO AnoFabricacao,
						ANO_MODELO AnoModelo,
						COMBUSTIVEL Combustivel,
						VAL_VENDA ValVenda,
						NRO_PEDIDO NroPedido,
						COD_VEICULO CodVeiculo,
						SITUACAO Situacao,
						SITUACAO_VEICULO SituacaoVeiculo,
						TIPO_CONDICAO_PAG TipoCondicaoPag,
						DTA_PRE_RESERVA DtaPreReserva,
						NOVO_USADO NovoUsado,
						VENDEDOR_PRE_RESERVA VendedorPreReserva,
						OBSERVACAO Observacao,
						CLIENTE Cliente,
						DTA_RESERVA DtaReserva,
						DTA_FIM_RESERVA DtaFimReserva
					FROM VEI_PRE_RESERVA";

            // Runs inside the given transaction when one is passed; new { } binds no parameters.
            var resultado = DbContext.ObterLista<VeiPreReservaCompletoModel>(sql, new { }, transaction, true);

            // An empty table throws instead of returning an empty list.
            if (!resultado.Any())
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");

            return resultado;
        }

        /// <summary>
        /// [+] Método responsável por obter registro que contém na tabela VEI_PRE_RESERVA
        /// com base na passagem de model.
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public VeiPreReservaCompletoModel ObterRegistroVeiPreReserva(VeiPreReservaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Binds only IdPreReserva from identificadorRegistro.
            string sql = @"SELECT 
						ID_PRE_RESERVA IdPreReserva,
						EMPRESA Empresa,
						REVENDA Revenda,
						TIPO Tipo,
						MODELO Modelo,
						COR Cor,
						ANO_FABRICACAO AnoFabricacao,
						ANO_MODELO AnoModelo,
						COMBUSTIVEL Combustivel,
						VAL_VENDA ValVenda,
						NRO_PEDIDO NroPedido,
						COD_VEICULO CodVeiculo,
						SITUACAO Situacao,
						SITUACAO_VEICULO SituacaoVeiculo,
						TIPO_CONDICAO_PAG TipoCondicaoPag,
						DTA_PRE_RESERVA DtaPreReserva,
						NOVO_USADO NovoUsado,
						VENDEDOR_PRE_RESERVA VendedorPreReserva,
						OBSERVACAO Observacao,
						CLIENTE Cliente,
						DTA_RESERVA DtaReserva,
						DTA_FIM_RESERVA DtaFimReserva
					FROM VEI_PRE_RESERVA 
					WHERE 
						ID_PRE_RESERVA = :IdPreReserva";

            var resultado = DbContext.Obter<VeiPreReservaCompletoModel>(sql, identificadorRegistro, transaction);

            // A missing row throws BeltaroException instead of returning null.
            if (resultado is null)
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");

            return resultado;
        }

        /// <summary>
        /// [+] Método responsável por montar model de retorno da tela de pré-reserva.
        /// </summary>
        /// <param name="telaConsulta">Informar se é tela de consulta para montagem dos campos de retorno.</param>
        /// <returns>Retorna montada a model para que a tela possa carrega-la.</returns>
        public InializaTelaPreReservaModel InicializaTelaPreReserva(bool telaConsulta)
        {
            // Fills selector lists whose codes match the values stored in VEI_PRE_RESERVA and the
            // CASE descriptions in the SQL constants.
            InializaTelaPreReservaModel retorno = new InializaTelaPreReservaModel();

            // The type codes 'P' and 'R' are the two values CadastrarVeiPreReserva derives when
            // Tipo is null.
            retorno.ListaTipo.Add(new CamposSelectorModel { Valor = "P", Nome = "Pré-reserva" });
            retorno.ListaTipo.Add(new CamposSelectorModel { Valor = "R", Nome = "Reserva" });

            // The payment codes match the TIPO_CONDICAO_PAG descriptions in the queries.
            retorno.ListaTipoPgto.Add(new CamposSelectorModel { Valor = "F", Nome = "Financiamento" });
            retorno.ListaTipoPgto.Add(new CamposSelectorModel { Valor = "C", Nome = "Consórcio" });
            retorno.ListaTipoPgto.Add(new CamposSelectorModel { Valor = "A", Nome = "Á vista" });
            retorno.ListaTipoPgto.Add(new CamposSelectorModel { Valor = "T", Nome = "Carta Contemplada" });

            // "T" is the value ObterPreReserva treats as no filter on EstadoVeiculo.
            retorno.ListaEstadoVeiculo.Add(new CamposSelectorModel { Valor = "N", Nome = "Novo" });
            retorno.ListaEstadoVeiculo.Add(new CamposSelectorModel { Valor = "U", Nome = "Usado" });
            retorno.ListaEstadoVeiculo.Add(new CamposSelectorModel { Valor = "T", Nome = "Todos" });

            // The situation codes match the DescSituacao CASE in the column lists.
            retorno.ListaSituacao.Add(new CamposSelectorModel { Valor = "A", Nome = "Aguardando" });
            retorno.ListaSituacao.Add(new CamposSelectorModel { Valor = "D", Nome = "Veiculo Disponível" });
            retorno.ListaSituacao.Add(new CamposSelectorModel { Valor = "O", Nome = "Confirmado" });
            retorno.ListaSituacao.Add(new CamposSelectorModel { Valor = "C", Nome = "Cancelada" });
            retorno.ListaSituacao.Add(new CamposSelectorModel { Valor = "V", Nome = "Vendido" });

            // "T" for situation is offered only when telaConsulta is true; ObterPreReserva treats
            // 'T' as no filter on situation.
            if (telaConsulta)
            {
                retorno.ListaSituacao.Add(new CamposSelectorModel { Valor = "T", Nome = "Todas" });
            }

            return retorno;
        }
    }
}
