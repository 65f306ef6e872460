using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Relatorios;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Selrozo
{
    /// <summary>
    /// Every action in this controller is under this base route. [ApiController] makes ASP.NET Core
    /// reject a request body that fails model validation with a 400 before the action runs, so the
    /// try blocks only see failures raised by the modules and reports.
    /// </summary>
    [Route("Fabrica/Selrozo/Relatorio")]
    [ApiController]
    public partial class RelatoriosController : ControllerBase
    {
        #region Quadro de Entrega
        /// <summary>
        /// Retorna a lista de BOX, Quantidade de atrasados e Cores de cada BOX de acordo com os filtros do banner
        /// </summary>
        /// <param name="Modelo">OPCIONAL: Modelo a ser filtrado</param>
        /// <param name="Data">Data Atual</param>
        /// <response code="200">Retorna uma lista </response>
        /// <response code="400">Algum campo invalido foi enviado</response>
        /// <response code="500">Caso algum erro acontecer na API</response>
        [HttpPost("QuadroDeEntrega/Lista")]
        public ActionResult<List<ListaQuadroDeEntregaResult>> ObterListaBoxEntregas(QuadroDeEntregaRequest Filtros)
        {
            try
            {
                DadosQuadroDeEntregaModulo DadosQuadroDeEntregaModulo = new DadosQuadroDeEntregaModulo();
                // Only Empresa, Revenda and Data from the request reach the module here. Any other
                // field set on QuadroDeEntregaRequest has no effect on this list.
                return Ok(DadosQuadroDeEntregaModulo.ObterListaBoxEntregas(Filtros.Empresa, Filtros.Revenda, Filtros.Data));
            }
            catch (System.Exception erro)
            {
                // ExceptionManager decides the status code and body for the error. This keeps the
                // list and Excel endpoints reporting failures the same way.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // When the mapped result carries no status code, it falls back to 500. A known
                // validation error can still come back as 400 if ExceptionManager sets it.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna um Excel com os destalhes do Quadro de Entrega
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro Obrigatorio: Filial selecionado.</param>
        /// <param name="Filtros.Data">Parametro Obrigatorio: Data que sera utilizada.</param>      
        /// <response code = "200"> Retorna um resultado DTO</response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado or Algum campo obrigatorio esta null</response>
        [HttpPost("QuadroDeEntrega/Excel")]
        public ActionResult QuadroDeEntrega(QuadroDeEntregaRequest Filtros)
        {
            try
            {
                // The report builds the whole workbook in memory before anything is written to the
                // response. A failure during generation therefore ends in the catch below, not in
                // a partly sent file.
                RetornaPlanilhaExcel planilhaExcel = new QuadroDeEntregaReport().GeraPlanilhaExcel(Filtros);
                // The Octet media type plus a file name makes the response a download attachment.
                // The name comes from the report, not from the request.
                return File(planilhaExcel.arquivoExcel, System.Net.Mime.MediaTypeNames.Application.Octet, planilhaExcel.nomeArquivo);
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
        #endregion

        #region ContatosBoasVindas
        /// <summary>
        /// Listagem de contatos de boas-vindas realizados
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro Obrigatorio: Filial selecionado.</param>
        /// <param name="Filtros.Revenda">Parametro Obrigatorio: Lista das Revendas selecionadas.</param>
        /// <param name="Filtros.TipoPeriodo">Parametro Obrigatorio: Verifica se a filtragem deve ser por data do contato ou data das vendas.</param>
        /// <param name="Filtros.DataInicial">Parametro Obrigatorio: Data inicial do periodo filtrado.</param>
        /// <param name="Filtros.DataFinal">Parametro Obrigatorio: Data final do periodo filtrado.</param>
        /// <response code = "200"> Retorna um resultado DTO</response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado or Algum campo obrigatorio esta null</response>
        [HttpPost("ContatosBoasVindas/Lista")]
        public ActionResult<List<ContatosBoasVindasResult>> ObterListaContatosBoasVindas(ContatosBoasVindasRequest Filtros)
        {
            try
            {
                DadosContatosBoasVindasModulo DadosContatosBoasVindasModulo = new DadosContatosBoasVindasModulo();
                // The whole request object is passed through, so the module applies TipoPeriodo to
                // choose between contact date and sale date.
                return Ok(DadosContatosBoasVindasModulo.ObterContatosBoasVindas(Filtros));
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna um Excel com dados de contatos de boas-vindas.
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro Obrigatorio: Filial selecionado.</param>
        /// <param name="Filtros.Revenda">Parametro Obrigatorio: Lista das Revendas selecionadas.</param>
        /// <param name="Filtros.TipoPeriodo">Parametro Obrigatorio: Verifica se a filtragem deve ser por data do contato ou data das vendas.</param>
        /// <param name="Filtros.DataInicial">Parametro Obrigatorio: Data inicial do periodo filtrado.</param>
        /// <param name="Filtros.DataFinal">Parametro Obrigatorio: Data final do periodo filtrado.</param>
        /// <response code = "200"> Retorna um resultado DTO</response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado or Algum campo obrigatorio esta null</response>
        [HttpPost("ContatosBoasVindas/Excel")]
        public ActionResult ContatoBoasVindas(ContatosBoasVindasRequest Filtros)
        {
            try
            {
                // This uses the same request type as the list endpoint, so the spreadsheet and the
                // list are filtered by the same fields.
                RetornaPlanilhaExcel planilhaExcel = new ContatosBoasVindasReport().GeraPlanilhaExcel(Filtros);
                return File(planilhaExcel.arquivoExcel, System.Net.Mime.MediaTypeNames.Application.Octet, planilhaExcel.nomeArquivo);
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
        #endregion

        #region Aniversariantes
        /// <summary>
        /// Retorna a lista de meses
        /// </summary>        
        /// <response code = "200"> Retorna uma Lista <RelatorioFiltroGenericoResult></response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado Cnpj ou Algum campo obrigatorio esta Null</response>
        [HttpGet("Aniversariantes/Lista/Meses")]
        public ActionResult<List<RelatorioFiltroGenericoResult>> ObterAniversariantesListaMeses()
        {
            try
            {
                // This is a static call on the module type, so no instance is created for the
                // month list.
                return Ok(DadosAniversariantesModulo.ObterListaMeses());
            }
            catch (System.Exception erro)
            {

                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna a lista de dias de um mês
        /// </summary>        
        /// <response code = "200"> Retorna uma Lista <int></response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado Cnpj ou Algum campo obrigatorio esta Null</response>
        [HttpGet("Aniversariantes/Lista/DiasMes/{Mes}")]
        public ActionResult<List<int>> ObterAniversariantesListaDiasMes(int Mes)
        {
            try
            {
                // Mes comes from the route. A non-numeric segment fails binding and returns 400
                // before this line runs. The range check for a numeric value, such as 13 or 0, is
                // left to the module.
                return Ok(DadosAniversariantesModulo.ObterListaDiasMes(Mes));
            }
            catch (System.Exception erro)
            {

                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna a Listagem de aniversáriantes.
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro Obrigatorio: Filial selecionado.</param>
        /// <param name="Filtros.Revenda">Parametro Obrigatorio: Lista das Revendas selecionadas.</param>
        /// <param name="Filtros.Mes">Parametro Obrigatorio: Mês a ser filtrado.</param>
        /// <param name="Filtros.Dia">Parametro Obrigatorio: Dia a ser filtrado.</param>
        /// <param name="Filtros.DiasAFrente">Parametro Obrigatorio: Quantidade de dias a frente para filtrar.</param>
        /// <param name="Filtros.DiasNoPassado">Parametro Obrigatorio: Quantidade de dias atrás para filtrar</param>
        /// <param name="Filtros.iDSCLIENTE">Parametro Obrigatorio: Código do Cliente selecionado.</param>
        /// <response code = "200"> Retorna uma lista DTO</response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado or Algum campo obrigatorio esta null</response>
        [HttpPost("Aniversariantes/Lista")]
        public ActionResult<List<AniversariantesResult>> ObterListaAniversariantes(AniversariantesRequest Filtros)
        {
            try
            {
                // This local has the same name as the type. From here on in this method the name
                // refers to the instance, so ObterAniversariantes is an instance call, unlike the
                // static calls above.
                DadosAniversariantesModulo DadosAniversariantesModulo = new DadosAniversariantesModulo();
                return Ok(DadosAniversariantesModulo.ObterAniversariantes(Filtros));
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna um Excel com dados da listagem de Aniversariantes
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro Obrigatorio: Filial selecionado.</param>
        /// <param name="Filtros.Revenda">Parametro Obrigatorio: Lista das Revendas selecionadas.</param>
        /// <param name="Filtros.Mes">Parametro Obrigatorio: Mês a ser filtrado.</param>
        /// <param name="Filtros.Dia">Parametro Obrigatorio: Dia a ser filtrado.</param>
        /// <param name="Filtros.DiasAFrente">Parametro Obrigatorio: Quantidade de dias a frente para filtrar.</param>
        /// <param name="Filtros.DiasNoPassado">Parametro Obrigatorio: Quantidade de dias atrás para filtrar</param>
        /// <param name="Filtros.iDSCLIENTE">Parametro Obrigatorio: Código do Cliente selecionado.</param>
        /// <response code = "200"> Retorna um resultado DTO</response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado or Algum campo obrigatorio esta null</response>
        [HttpPost("Aniversariantes/Excel")]
        public ActionResult ExcelAniversariantes(AniversariantesRequest Filtros)
        {
            try
            {
                // The full filter is passed, so the window set by DiasAFrente and DiasNoPassado
                // around Mes/Dia is applied the same way as in the list.
                RetornaPlanilhaExcel planilhaExcel = new AniversariantesReport().GeraPlanilhaExcel(Filtros);
                return File(planilhaExcel.arquivoExcel, System.Net.Mime.MediaTypeNames.Application.Octet, planilhaExcel.nomeArquivo);
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
        #endregion

        #region Busca e Resgate
        /// <summary>
        /// Retorna a lista de Tipos de Detalhamento
        /// </summary>
        /// <response code="200">Retorna lista de Tipo de Detalhamento</response>
        /// <response code="400">Algum campo invalido ou algum obrigatorio veio nulo</response>
        /// <response code="500">Caso algum erro de servidor aconteça</response>
        [HttpGet("BuscaResgate/Lista/TipoDetalhamento")]
        public ActionResult<List<RelatorioFiltroGenericoResult>> ObterBuscaResgateTipoDetalhamento()
        {
            try
            {
                // The lookup lists for this report use a separate error path from the report
                // actions.
                DadosBuscaResgateModulo DadosBuscaResgateModulo = new();
                return Ok(DadosBuscaResgateModulo.ObterTipoDetalhamento());
            }
            catch (System.Exception erro)
            {
                // Any failure here becomes a 400 whose body is the user message built by Conexao.
                // It does not go through ExceptionManager, so a server-side error in this lookup
                // never reports 500.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(erro));
            }
        }

        /// <summary>
        /// Retorna a lista de Ocorrência
        /// </summary>                
        /// <response code = "200"> Retorna uma lista </response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado Cnpj ou Algum campo obrigatorio esta Null</response>
        [HttpGet("BuscaResgate/Lista/Ocorrencia")]
        public ActionResult<List<RelatorioFiltroGenericoResult>> ObterBuscaResgateOcorrencias()
        {
            try
            {
                DadosBuscaResgateModulo DadosBuscaResgateModulo = new();
                return Ok(DadosBuscaResgateModulo.ObterOcorrencias());
            }
            catch (System.Exception erro)
            {
                // Same error path as the detail-type lookup: every failure maps to 400 with the
                // Conexao user message.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(erro));
            }
        }

        /// <summary>
        /// Retorna o relatorio de busca e resgate
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro obrigatorio:Array de Empresa</param>
        /// <param name="Filtros.Revenda">Parametro obrigatorio:Array de Revendas filtrado na tela</param>
        /// <param name="Filtros.ChassiModelo">Parametro opcional:0 caso queira pegar a listagem por chassi ou 1 caso queira pegar por modelo</param>
        /// <param name="Filtros.Chassi">Parametro opcional:Parte do numero do chassi, caso desejar filtrar por chassi</param>
        /// <param name="Filtros.Modelo">Parametro opcional:Idmodelo do carro para filtrar, caso o ChassiModelo seja = 1 </param>
        /// <param name="Filtros.Modelo.Ocorrencias">Parametro opcional:Array de ocorrencia filtrado na tela</param>
        /// <param name="Filtros.ConcluidoPendente">Parametro opcional:0 caso queira pegar a listagem de concluidos ou 1 caso queira pegar por pendentes</param>
        /// <param name="Filtros.TipoDetalhamento">Parametro obrigatorio:Tipo de detalhamento que será seguido na tela - Possivel usar o reloadFunction/>
        /// <response code = "200"> Retorna uma lista</response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado or Algum campo obrigatorio esta null</response>
        [HttpPost("BuscaResgate/Lista")]
        public ActionResult<List<BuscaResgateResult>> ObterListaBuscaResgate(BuscaResgateRequest Filtros)
        {
            try
            {
                DadosBuscaResgateModulo DadosBuscaResgateModulo = new DadosBuscaResgateModulo();
                // ChassiModelo decides whether Chassi or Modelo is used as the filter. The module
                // reads them, not this action.
                return Ok(DadosBuscaResgateModulo.ObterBuscaResgate(Filtros));
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna o relatorio de busca e resgate detalhado
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro obrigatorio:Array de Empresa</param>
        /// <param name="Filtros.Revenda">Parametro obrigatorio:Array de Revendas filtrado na tela</param>
        /// <param name="Filtros.ChassiModelo">Parametro opcional:0 caso queira pegar a listagem por chassi ou 1 caso queira pegar por modelo</param>
        /// <param name="Filtros.Chassi">Parametro opcional:Parte do numero do chassi, caso desejar filtrar por chassi</param>
        /// <param name="Filtros.Modelo">Parametro opcional:Idmodelo do carro para filtrar, caso o ChassiModelo seja = 1 </param>
        /// <param name="Filtros.Modelo.Ocorrencias">Parametro opcional:Array de ocorrencia filtrado na tela</param>
        /// <param name="Filtros.ConcluidoPendente">Parametro opcional:0 caso queira pegar a listagem de concluidos ou 1 caso queira pegar por pendentes</param>
        /// <param name="Filtros.TipoDetalhamento">Parametro obrigatorio:Tipo de detalhamento que será seguido na tela - Possivel usar o reloadFunction/>
        /// <response code = "200"> Retorna uma lista</response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado or Algum campo obrigatorio esta null</response>
        [HttpPost("BuscaResgate/Detalhes/Lista")]
        public ActionResult<List<BuscaResgateDetalhesResult>> ObterListaBuscaResgateDetalhes(BuscaResgateDetalhesRequest Filtros)
        {
            try
            {
                DadosBuscaResgateModulo DadosBuscaResgateModulo = new DadosBuscaResgateModulo();
                // The detail list takes its own request type, separate from the summary request.
                return Ok(DadosBuscaResgateModulo.ObterBuscaResgateDetalhes(Filtros));
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna um Excel com os destalhes da Busca e Resgate
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro obrigatorio:Array de Empresa</param>
        /// <param name="Filtros.Revenda">Parametro obrigatorio:Array de Revendas filtrado na tela</param>
        /// <param name="Filtros.ChassiModelo">Parametro opcional:0 caso queira pegar a listagem por chassi ou 1 caso queira pegar por modelo</param>
        /// <param name="Filtros.Chassi">Parametro opcional:Parte do numero do chassi, caso desejar filtrar por chassi</param>
        /// <param name="Filtros.Modelo">Parametro opcional:Idmodelo do carro para filtrar, caso o ChassiModelo seja = 1 </param>
        /// <param name="Filtros.Modelo.Ocorrencias">Parametro opcional:Array de ocorrencia filtrado na tela</param>
        /// <param name="Filtros.ConcluidoPendente">Parametro opcional:0 caso queira pegar a listagem de concluidos ou 1 caso queira pegar por pendentes</param>
        /// <param name="Filtros.TipoDetalhamento">Parametro obrigatorio:Tipo de detalhamento que será seguido na tela - Possivel usar o reloadFunction/>
        /// <response code = "200"> Retorna um resultado DTO</response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado or Algum campo obrigatorio esta null</response>
        [HttpPost("BuscaResgate/Excel")]
        public ActionResult BuscaResgateExcel(BuscaResgateExcelRequest Filtros)
        {
            try
            {
                // The summary (Sintetico) sheet is used for this route. The detail route below
                // uses the Analitico sheet from the same report class.
                RetornaPlanilhaExcel planilhaExcel = new BuscaResgateReport().GeraPlanilhaExcelSintetico(Filtros);
                return File(planilhaExcel.arquivoExcel, System.Net.Mime.MediaTypeNames.Application.Octet, planilhaExcel.nomeArquivo);
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna um Excel com os destalhes da Busca e Resgate
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro obrigatorio:Array de Empresa</param>
        /// <param name="Filtros.Revenda">Parametro obrigatorio:Array de Revendas filtrado na tela</param>
        /// <param name="Filtros.ChassiModelo">Parametro opcional:0 caso queira pegar a listagem por chassi ou 1 caso queira pegar por modelo</param>
        /// <param name="Filtros.Chassi">Parametro opcional:Parte do numero do chassi, caso desejar filtrar por chassi</param>
        /// <param name="Filtros.Modelo">Parametro opcional:Idmodelo do carro para filtrar, caso o ChassiModelo seja = 1 </param>
        /// <param name="Filtros.Modelo.Ocorrencias">Parametro opcional:Array de ocorrencia filtrado na tela</param>
        /// <param name="Filtros.ConcluidoPendente">Parametro opcional:0 caso queira pegar a listagem de concluidos ou 1 caso queira pegar por pendentes</param>
        /// <param name="Filtros.TipoDetalhamento">Parametro obrigatorio:Tipo de detalhamento que será seguido na tela - Possivel usar o reloadFunction/>
        /// <response code = "200"> Retorna um resultado DTO</response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado or Algum campo obrigatorio esta null</response>
        [HttpPost("BuscaResgate/Detalhes/Excel")]
        public ActionResult BuscaResgateDetalhesExcel(BuscaResgateDetalhesExcelRequest Filtros)
        {
            try
            {
                // The detailed (Analitico) sheet is used here, with a request type separate from
                // the summary Excel.
                RetornaPlanilhaExcel planilhaExcel = new BuscaResgateReport().GeraPlanilhaExcelAnalitico(Filtros);
                return File(planilhaExcel.arquivoExcel, System.Net.Mime.MediaTypeNames.Application.Octet, planilhaExcel.nomeArquivo);
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
        #endregion        

        #region FollowUp
        /// <summary>
        /// Retorna uma lista do relatorio de FollowUp
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro Obrigatorio: Filial selecionado.</param>
        /// <param name="Filtros.Revenda">Parametro Obrigatorio: Lista das Revendas selecionadas.</param>
        /// <param name="Filtros.Periodo">Parametro Obrigatorio: Verifica se a filtragem deve ser por data de atualização ou data de criação.</param>
        /// <param name="Filtros.DataInicial">Parametro Obrigatorio: Data inicial do periodo filtrado.</param>
        /// <param name="Filtros.DataFinal">Parametro Obrigatorio: Data final do periodo filtrado.</param> 
        /// <param name="Filtros.Situacao">Parametro Obrigatorio: Situação atual dos registros filtrados.</param>
        /// <param name="Filtros.TipoServico">Parametro Obrigatorio: Se o FollowUp é do Departamento de Venda ou Serviço.</param>
        /// <param name="Filtros.Atendente">Parametro Obrigatorio: Atendente caso filtrado.</param>
        /// <param name="Filtros.HoraLimite">Parametro Obrigatorio: Hora a ser filtrado</param>
        /// <response code="200">Retorna uma lista</response>
        /// <response code="400">Algum campo invalido ou algum obrigatorio veio nulo</response>
        /// <response code="500">Caso algum erro de servidor aconteça</response>
        [HttpPost("FollowUp/Lista")]
        public ActionResult<List<FollowUpResult>> ObterListaFollowUp(FollowUpRequest Filtros)
        {
            try
            {
                DadosFollowUpModulo DadosFollowUpModulo = new();
                // The whole filter, including HoraLimite and Atendente, is interpreted inside the
                // module.
                return Ok(DadosFollowUpModulo.ObterListaFollowUp(Filtros));
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna um Excel com dados do Relatorio de FollowUp
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro Obrigatorio: Filial selecionado.</param>
        /// <param name="Filtros.Revenda">Parametro Obrigatorio: Lista das Revendas selecionadas.</param>
        /// <param name="Filtros.Periodo">Parametro Obrigatorio: Verifica se a filtragem deve ser por data de atualização ou data de criação.</param>
        /// <param name="Filtros.DataInicial">Parametro Obrigatorio: Data inicial do periodo filtrado.</param>
        /// <param name="Filtros.DataFinal">Parametro Obrigatorio: Data final do periodo filtrado.</param> 
        /// <param name="Filtros.Situacao">Parametro Obrigatorio: Situação atual dos registros filtrados.</param>
        /// <param name="Filtros.TipoServico">Parametro Obrigatorio: Se o FollowUp é do Departamento de Venda ou Serviço.</param>
        /// <param name="Filtros.Atendente">Parametro Obrigatorio: Atendente caso filtrado.</param>
        /// <param name="Filtros.HoraLimite">Parametro Obrigatorio: Hora a ser filtrado</param>
        /// <response code="200">Retorna uma lista</response>
        /// <response code="400">Algum campo invalido ou algum obrigatorio veio nulo</response>
        /// <response code="500">Caso algum erro de servidor aconteça</response>
        [HttpPost("FollowUp/Excel")]
        public ActionResult FollowUpExcel(FollowUpExcelRequest Filtros)
        {
            try
            {
                // The Excel request type is separate from the list request type, so a field added
                // to one does not reach the other.
                RetornaPlanilhaExcel planilhaExcel = new FollowUpReport().GeraPlanilhaExcel(Filtros);
                return File(planilhaExcel.arquivoExcel, System.Net.Mime.MediaTypeNames.Application.Octet, planilhaExcel.nomeArquivo);
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
        #endregion

        #region TestDrive
        /// <summary>
        /// Retorna a lista de Ocorrência
        /// </summary>                
        /// <response code = "200"> Retorna uma lista </response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado Cnpj ou Algum campo obrigatorio esta Null</response>
        [HttpGet("TestDrive/Lista/Ocorrencia")]
        public ActionResult<List<RelatorioFiltroGenericoResult>> ObterTestDriveOcorrencias()
        {
            try
            {
                DadosTestDriveModulo DadosTestDriveModulo = new();
                // As in the search and rescue lookups, errors here skip ExceptionManager and
                // always map to 400.
                return Ok(DadosTestDriveModulo.ObterOcorrencias());
            }
            catch (System.Exception erro)
            {
                // Every failure becomes a 400 with the Conexao user message, never a 500.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(erro));
            }
        }

        /// <summary>
        /// Retorna a lista de Test Drive
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro Obrigatorio: Filial selecionado.</param>
        /// <param name="Filtros.Revenda">Parametro Obrigatorio: Lista das Revendas selecionadas.</param>
        /// <param name="Filtros.ChassiModelo">Parametro Obrigatorio: O relatório é normalmente gerado por modelo, caso seja true será gerado por chassi.</param>
        /// <param name="Filtros.Chassi">Parametro Obrigatorio: Chassis selecionados caso ChassiModelo for true.</param>
        /// <param name="Filtros.Modelo">Parametro Obrigatorio: Modelo selecionado caso ChassiModelo for false.</param>
        /// <param name="Filtros.TipoServico">Parametro Obrigatorio: Se o Test Drive é do Departamento de Venda ou Serviço.</param>
        /// <param name="Filtros.Atendente">Parametro Obrigatorio: Atendente Test Drive.</param>
        /// <param name="Filtros.Ocorrencia">Parametro Obrigatorio: Lista com as Ocorrências selecionadas.</param>
        /// <param name="Filtros.Periodo">Parametro Obrigatorio: Se o periodo filtrado é referente a data da atualização ou a data da criação do Test Drive.</param>
        /// <param name="Filtros.ConcluidoPendente">Parametro Obrigatorio: Se o registro deve ser True = Concluido, False = Pendente</param>
        /// <param name="Filtros.DataInicial">Parametro Obrigatorio: Data Inicial a ser filtrado.</param>
        /// <param name="Filtros.DataFinal">Parametro Obrigatorio: Data Final a ser filtrado.</param>
        /// <param name="Filtros.HoraLimite">Parametro Obrigatorio: Hora a ser filtrado</param>
        /// <response code = "200"> Retorna uma lista </response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado Cnpj ou Algum campo obrigatorio esta Null</response>
        [HttpPost("TestDrive/Lista")]
        public ActionResult<List<TestDriveResult>> ObterListaTestDrive(TestDriveRequest Filtros)
        {
            try
            {
                DadosTestDriveModulo DadosTestDriveModulo = new DadosTestDriveModulo();
                // ChassiModelo chooses between the Chassi and Modelo filters. Both are read by the
                // module.
                return Ok(DadosTestDriveModulo.ObterTestDrive(Filtros));
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna a lista de Test Drive detalhes
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro Obrigatorio: Filial selecionado.</param>
        /// <param name="Filtros.Revenda">Parametro Obrigatorio: Lista das Revendas selecionadas.</param>
        /// <param name="Filtros.ChassiModelo">Parametro Obrigatorio: O relatório é normalmente gerado por modelo, caso seja true será gerado por chassi.</param>
        /// <param name="Filtros.Chassi">Parametro Obrigatorio: Chassis selecionados caso ChassiModelo for true.</param>
        /// <param name="Filtros.Modelo">Parametro Obrigatorio: Modelo selecionado caso ChassiModelo for false.</param>
        /// <param name="Filtros.TipoServico">Parametro Obrigatorio: Se o Test Drive é do Departamento de Venda ou Serviço.</param>
        /// <param name="Filtros.Atendente">Parametro Obrigatorio: Atendente Test Drive.</param>
        /// <param name="Filtros.Ocorrencia">Parametro Obrigatorio: Lista com as Ocorrências selecionadas.</param>
        /// <param name="Filtros.Periodo">Parametro Obrigatorio: Se o periodo filtrado é referente a data da atualização ou a data da criação do Test Drive.</param>
        /// <param name="Filtros.ConcluidoPendente">Parametro Obrigatorio: Se o registro deve ser True = Concluido, False = Pendente</param>
        /// <param name="Filtros.DataInicial">Parametro Obrigatorio: Data Inicial a ser filtrado.</param>
        /// <param name="Filtros.DataFinal">Parametro Obrigatorio: Data Final a ser filtrado.</param>
        /// <param name="Filtros.HoraLimite">Parametro Obrigatorio: Hora a ser filtrado</param>
        /// <response code = "200"> Retorna uma lista </response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado Cnpj ou Algum campo obrigatorio esta Null</response>
        [HttpPost("TestDrive/Detalhes/Lista")]
        public ActionResult<List<TestDriveDetalhesResult>> ObterListaTestDriveDetalhes(TestDriveDetalhesRequest Filtros)
        {
            try
            {
                DadosTestDriveModulo DadosTestDriveModulo = new DadosTestDriveModulo();
                // The detail list uses its own request type and module method.
                return Ok(DadosTestDriveModulo.ObterTestDriveDetalhes(Filtros));
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna um Excel com os destalhes do Test Drive
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro Obrigatorio: Filial selecionado.</param>
        /// <param name="Filtros.Revenda">Parametro Obrigatorio: Lista das Revendas selecionadas.</param>
        /// <param name="Filtros.ChassiModelo">Parametro Obrigatorio: O relatório é normalmente gerado por modelo, caso seja true será gerado por chassi.</param>
        /// <param name="Filtros.Chassi">Parametro Obrigatorio: Chassis selecionados caso ChassiModelo for true.</param>
        /// <param name="Filtros.Modelo">Parametro Obrigatorio: Modelo selecionado caso ChassiModelo for false.</param>
        /// <param name="Filtros.TipoServico">Parametro Obrigatorio: Se o Test Drive é do Departamento de Venda ou Serviço.</param>
        /// <param name="Filtros.Atendente">Parametro Obrigatorio: Atendente Test Drive.</param>
        /// <param name="Filtros.Ocorrencia">Parametro Obrigatorio: Lista com as Ocorrências selecionadas.</param>
        /// <param name="Filtros.Periodo">Parametro Obrigatorio: Se o periodo filtrado é referente a data da atualização ou a data da criação do Test Drive.</param>
        /// <param name="Filtros.ConcluidoPendente">Parametro Obrigatorio: Se o registro deve ser True = Concluido, False = Pendente</param>
        /// <param name="Filtros.DataInicial">Parametro Obrigatorio: Data Inicial a ser filtrado.</param>
        /// <param name="Filtros.DataFinal">Parametro Obrigatorio: Data Final a ser filtrado.</param>
        /// <param name="Filtros.HoraLimite">Parametro Obrigatorio: Hora a ser filtrado</param>
        /// <response code = "200"> Retorna um resultado DTO</response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado or Algum campo obrigatorio esta null</response>
        [HttpPost("TestDrive/Excel")]
        public ActionResult TestDriveExcel(TestDriveExcelRequest Filtros)
        {
            try
            {
                // The summary (Sintetico) sheet of the test drive report is used here.
                RetornaPlanilhaExcel planilhaExcel = new TestDriveReport().GeraPlanilhaExcelSintetico(Filtros);
                return File(planilhaExcel.arquivoExcel, System.Net.Mime.MediaTypeNames.Application.Octet, planilhaExcel.nomeArquivo);
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna um Excel com os destalhes do Test Drive Detalhes
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro Obrigatorio: Filial selecionado.</param>
        /// <param name="Filtros.Revenda">Parametro Obrigatorio: Lista das Revendas selecionadas.</param>
        /// <param name="Filtros.ChassiModelo">Parametro Obrigatorio: O relatório é normalmente gerado por modelo, caso seja true será gerado por chassi.</param>
        /// <param name="Filtros.Chassi">Parametro Obrigatorio: Chassis selecionados caso ChassiModelo for true.</param>
        /// <param name="Filtros.Modelo">Parametro Obrigatorio: Modelo selecionado caso ChassiModelo for false.</param>
        /// <param name="Filtros.TipoServico">Parametro Obrigatorio: Se o Test Drive é do Departamento de Venda ou Serviço.</param>
        /// <param name="Filtros.Atendente">Parametro Obrigatorio: Atendente Test Drive.</param>
        /// <param name="Filtros.Ocorrencia">Parametro Obrigatorio: Lista com as Ocorrências selecionadas.</param>
        /// <param name="Filtros.Periodo">Parametro Obrigatorio: Se o periodo filtrado é referente a data da atualização ou a data da criação do Test Drive.</param>
        /// <param name="Filtros.ConcluidoPendente">Parametro Obrigatorio: Se o registro deve ser True = Concluido, False = Pendente</param>
        /// <param name="Filtros.DataInicial">Parametro Obrigatorio: Data Inicial a ser filtrado.</param>
        /// <param name="Filtros.DataFinal">Parametro Obrigatorio: Data Final a ser filtrado.</param>
        /// <param name="Filtros.HoraLimite">Parametro Obrigatorio: Hora a ser filtrado</param>
        /// <response code = "200"> Retorna um resultado DTO</response>       
        /// <response code = "400"> Algum campo invalido Foi Enviado or Algum campo obrigatorio esta null</response>
        [HttpPost("TestDrive/Detalhes/Excel")]
        public ActionResult TestDriveDetalhesExcel(TestDriveDetalhesExcelRequest Filtros)
        {
            try
            {
                // The detailed (Analitico) sheet of the same report class is used here.
                RetornaPlanilhaExcel planilhaExcel = new TestDriveReport().GeraPlanilhaExcelAnalitico(Filtros);
                return File(planilhaExcel.arquivoExcel, System.Net.Mime.MediaTypeNames.Application.Octet, planilhaExcel.nomeArquivo);
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
        #endregion

        #region VendaPerdida
        /// <summary>
        /// Retorna a lista de Venda Perdida
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro obrigatorio:Array de Empresa</param>
        /// <param name="Filtros.Revenda">Parametro obrigatorio:Array de Revendas filtrado na tela</param>
        /// <param name="Filtros.ChassiModelo">Parametro opcional:Se o relatorio é por Chassi ou Modelo</param>
        /// <param name="Filtros.Modelo">Parametro opcional:Array de Modelos filtrado na tela</param>
        /// <param name="Filtros.TipoServico">Parametro opcional:0 caso queira ir atras do serviço ou 1 caso queira pegar de venda</param>
        /// <param name="Filtros.Atendente">Parametro opcional:Atendente para ser filtrado</param>
        /// <param name="Filtros.Ocorrencia">Parametro opcional:Ocorrencia para ser filtrada</param>
        /// <param name="Filtros.Periodo">Parametro opcional:Verifica a data para ser filtrada</param>
        /// <param name="Filtros.DataInicial">Parametro opcional:Data inicial para ser filtrada</param>
        /// <param name="Filtros.DataFinal">Parametro opcional:Data final para ser filtrada</param>
        /// <response code="200">Retorna uma lista</response>
        /// <response code="400">Algum campo invalido ou algum obrigatorio veio nulo</response>
        /// <response code="500">Caso algum erro de servidor aconteça</response>
        [HttpPost("VendaPerdida/Lista")]
        public ActionResult<List<VendaPerdidaResult>> ObterListaVendaPerdida(VendaPerdidaRequest Filtros)
        {
            try
            {
                DadosVendaPerdidaModulo DadosVendaPerdidaModulo = new DadosVendaPerdidaModulo();
                // The summary list of lost sales is built from the full filter object.
                return Ok(DadosVendaPerdidaModulo.ObterVendaPerdida(Filtros));
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna a lista de Venda Perdida detalhe
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro obrigatorio:Array de Empresa</param>
        /// <param name="Filtros.Revenda">Parametro obrigatorio:Array de Revendas filtrado na tela</param>
        /// <param name="Filtros.ChassiModelo">Parametro opcional:Se o relatorio é por Chassi ou Modelo</param>
        /// <param name="Filtros.Modelo">Parametro opcional:Array de Modelos filtrado na tela</param>
        /// <param name="Filtros.TipoServico">Parametro opcional:0 caso queira ir atras do serviço ou 1 caso queira pegar de venda</param>
        /// <param name="Filtros.Atendente">Parametro opcional:Atendente para ser filtrado</param>
        /// <param name="Filtros.Ocorrencia">Parametro opcional:Ocorrencia para ser filtrada</param>
        /// <param name="Filtros.Periodo">Parametro opcional:Verifica a data para ser filtrada</param>
        /// <param name="Filtros.DataInicial">Parametro opcional:Data inicial para ser filtrada</param>
        /// <param name="Filtros.DataFinal">Parametro opcional:Data final para ser filtrada</param>
        /// <response code="200">Retorna uma lista</response>
        /// <response code="400">Algum campo invalido ou algum obrigatorio veio nulo</response>
        /// <response code="500">Caso algum erro de servidor aconteça</response>
        [HttpPost("VendaPerdida/Detalhes/Lista")]
        public ActionResult<List<VendaPerdidaDetalhesResult>> ObterListaVendaPerdidaDetalhes(VendaPerdidaDetalhesRequest Filtros)
        {
            try
            {
                DadosVendaPerdidaModulo DadosVendaPerdidaModulo = new DadosVendaPerdidaModulo();
                // The detail list uses the same filter fields under a separate request type.
                return Ok(DadosVendaPerdidaModulo.ObterVendaPerdidaDetalhes(Filtros));
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna a lista de Venda Perdida detalhe Comprou Outro Veiculo
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro obrigatorio:Array de Empresa</param>
        /// <param name="Filtros.Revenda">Parametro obrigatorio:Array de Revendas filtrado na tela</param>
        /// <param name="Filtros.ChassiModelo">Parametro opcional:Se o relatorio é por Chassi ou Modelo</param>
        /// <param name="Filtros.Modelo">Parametro opcional:Array de Modelos filtrado na tela</param>
        /// <param name="Filtros.TipoServico">Parametro opcional:0 caso queira ir atras do serviço ou 1 caso queira pegar de venda</param>
        /// <param name="Filtros.Atendente">Parametro opcional:Atendente para ser filtrado</param>
        /// <param name="Filtros.Ocorrencia">Parametro opcional:Ocorrencia para ser filtrada</param>
        /// <param name="Filtros.Periodo">Parametro opcional:Verifica a data para ser filtrada</param>
        /// <param name="Filtros.DataInicial">Parametro opcional:Data inicial para ser filtrada</param>
        /// <param name="Filtros.DataFinal">Parametro opcional:Data final para ser filtrada</param>
        /// <response code="200">Retorna uma lista</response>
        /// <response code="400">Algum campo invalido ou algum obrigatorio veio nulo</response>
        /// <response code="500">Caso algum erro de servidor aconteça</response>
        [HttpPost("VendaPerdida/Detalhes/ComprouOutroVeiculo/Lista")]
        public ActionResult<List<VendaPerdidaDetalhesComprouOutroVeiculoResult>> ObterListaVendaPerdidaDetalhesComprouOutroVeiculo(VendaPerdidaDetalhesComprouOutroVeiculoRequest Filtros)
        {
            try
            {
                DadosVendaPerdidaModulo DadosVendaPerdidaModulo = new DadosVendaPerdidaModulo();
                // This is a further detail level for lost sales where the customer bought another
                // vehicle. It has its own request and result types.
                return Ok(DadosVendaPerdidaModulo.ObterVendaPerdidaDetalhesComprouOutroVeiculo(Filtros));
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna um Excel com o relatorio de Venda Perdida
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro obrigatorio:Array de Empresa</param>
        /// <param name="Filtros.Revenda">Parametro obrigatorio:Array de Revendas filtrado na tela</param>
        /// <param name="Filtros.ChassiModelo">Parametro opcional:Se o relatorio é por Chassi ou Modelo</param>
        /// <param name="Filtros.Modelo">Parametro opcional:Array de Modelos filtrado na tela</param>
        /// <param name="Filtros.TipoServico">Parametro opcional:0 caso queira ir atras do serviço ou 1 caso queira pegar de venda</param>
        /// <param name="Filtros.Atendente">Parametro opcional:Atendente para ser filtrado</param>
        /// <param name="Filtros.Ocorrencia">Parametro opcional:Ocorrencia para ser filtrada</param>
        /// <param name="Filtros.Periodo">Parametro opcional:Verifica a data para ser filtrada</param>
        /// <param name="Filtros.DataInicial">Parametro opcional:Data inicial para ser filtrada</param>
        /// <param name="Filtros.DataFinal">Parametro opcional:Data final para ser filtrada</param>
        /// <response code="200">Retorna uma lista</response>
        /// <response code="400">Algum campo invalido ou algum obrigatorio veio nulo</response>
        /// <response code="500">Caso algum erro de servidor aconteça</response>
        [HttpPost("VendaPerdida/Excel")]
        public ActionResult VendaPerdidaExcel(VendaPerdidaExcelRequest Filtros)
        {
            try
            {
                // This uses the summary (Sintetico) sheet of the lost sales report.
                RetornaPlanilhaExcel planilhaExcel = new VendaPerdidaReport().GeraPlanilhaExcelSintetico(Filtros);
                return File(planilhaExcel.arquivoExcel, System.Net.Mime.MediaTypeNames.Application.Octet, planilhaExcel.nomeArquivo);
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Retorna um Excel com o relatorio de Venda Perdida Detalhado
        /// </summary>
        /// <param name="Filtros.Empresa">Parametro obrigatorio:Array de Empresa</param>
        /// <param name="Filtros.Revenda">Parametro obrigatorio:Array de Revendas filtrado na tela</param>
        /// <param name="Filtros.ChassiModelo">Parametro opcional:Se o relatorio é por Chassi ou Modelo</param>
        /// <param name="Filtros.Modelo">Parametro opcional:Array de Modelos filtrado na tela</param>
        /// <param name="Filtros.TipoServico">Parametro opcional:0 caso queira ir atras do serviço ou 1 caso queira pegar de venda</param>
        /// <param name="Filtros.Atendente">Parametro opcional:Atendente para ser filtrado</param>
        /// <param name="Filtros.Ocorrencia">Parametro opcional:Ocorrencia para ser filtrada</param>
        /// <param name="Filtros.Periodo">Parametro opcional:Verifica a data para ser filtrada</param>
        /// <param name="Filtros.DataInicial">Parametro opcional:Data inicial para ser filtrada</param>
        /// <param name="Filtros.DataFinal">Parametro opcional:Data final para ser filtrada</param>
        /// <response code="200">Retorna uma lista</response>
        /// <response code="400">Algum campo invalido ou algum obrigatorio veio nulo</response>
        /// <response code="500">Caso algum erro de servidor aconteça</response>
        [HttpPost("VendaPerdida/Detalhes/Excel")]
        public ActionResult VendaPerdidaDetalhesExcel(VendaPerdidaDetalhesExcelRequest Filtros)
        {
            try
            {
                // This uses the detailed (Analitico) sheet of the same report class.
                RetornaPlanilhaExcel planilhaExcel = new VendaPerdidaReport().GeraPlanilhaExcelAnalitico(Filtros);
                return File(planilhaExcel.arquivoExcel, System.Net.Mime.MediaTypeNames.Application.Octet, planilhaExcel.nomeArquivo);
            }
            catch (System.Exception erro)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
        #endregion

    }
}
