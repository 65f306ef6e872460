/*
 * Runs a TCP listener that printing client applications connect to, and keeps each accepted
 * connection open. At startup the port comes from a file next to the executable, or failing that
 * from a registry value. If neither exists, the OS picks a free port, which is then saved so later
 * starts reuse it. Each client first sends a JSON host description, which is logged and passed
 * with its socket to SocketImpressoraModulo.RegistraImpressora. After that, a receive/reply chain
 * answers every incoming message with "keep alive". The static minhaPorta and
 * configuracaoPortaSalva expose the outcome of this startup to the rest of the program.
 */
using MelveLin.Utils;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class SocketImpressoraService : BackgroundService
    {
        private readonly ILogger<SocketImpressoraService> _logger;
        /// <summary>
        /// Port the listener is bound to. It stays 0 until ExecuteAsync reads the saved setting;
        /// after a first start with no setting it holds the port the OS assigned. It is static so
        /// other code can read it.
        /// </summary>
        public static int minhaPorta = 0;
        public static bool configuracaoPortaSalva;   // Serve para registrar que a porta foi gravada e informada no modo de espera através da mensagem

        public SocketImpressoraService(ILogger<SocketImpressoraService> demoservicelogger)
        {
            _logger = demoservicelogger;
            // Runs once per service instance, before ExecuteAsync starts accepting, so
            // InicializaLista has already been called before the first RegistraImpressora call.
            SocketImpressoraModulo.InicializaLista();
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yields at once so the synchronous socket setup below runs after the host's start
            // call has returned, instead of holding up the start of other services.
            await Task.Yield();

            _logger.LogDebug("Inicializando socket de comunicação com aplicativos de impressão.");
            try
            {
                var listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                // A saved port is reused. A value of 0 means none was found, and binding to port 0
                // lets the OS choose a free one.
                minhaPorta = ObtemPortaConfigurada();

                var endPoint = new IPEndPoint(IPAddress.Any, minhaPorta);

                listenSocket.Bind(endPoint);
                // Up to 100 pending connections can queue while the accept loop is busy with the
                // previous one.
                listenSocket.Listen(100);

                _logger.LogDebug("Socket de comunicação inicializado com sucesso: " + listenSocket.LocalEndPoint.ToString());

                if (minhaPorta == 0)
                {
                    // Se a configuração não existe, que deve ser apenas na primeira vez que o socket sobe, grava a porta que
                    // foi atribuida para que possa ser reutilizada nas próximas inicializações
                    minhaPorta = int.TryParse(listenSocket.LocalEndPoint.ToString().Split(":")[1], out int porta) ? porta : 0;
                    try
                    {
                        GravaConfiguracaoPorta(minhaPorta);
                        configuracaoPortaSalva = true;
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("Falha ao gravar configuração do socket de comunicação com aplicativos de impressão: " + ex.Message);
                    }

                }
                else
                {
                    // A port that was already read from the file or the registry counts as saved.
                    configuracaoPortaSalva = true;
                }

                stoppingToken.Register(() =>
                    _logger.LogDebug($"Finalizando socket de comunicação com aplicativos de impressão."));

                // Para cada nova conexão, verifica se o host remoto                
                while (!stoppingToken.IsCancellationRequested)
                {
                    // One accept per pass. The token is checked only between passes, so a stop
                    // request takes effect only after the pending accept completes.
                    await VerificaConexoes(listenSocket);
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the setting, binding or listening ends here, for
                // example a non-numeric port file or a port already in use. ExecuteAsync then
                // returns and no listener runs.
                _logger.LogError("Falha ao inicializar socket de comunicação com aplicativos de impressão: " + ex.Message);
            }

        }

        /// <summary>
        /// Retorna o local onde a porta definida para o Socket está gravada
        /// </summary>
        /// <returns></returns>
        private static string ArquivoConfiguracaoPorta()
        {
            // The reader and the writer both build the path through DiretorioConfiguracaoPorta, so
            // they agree on where the port is kept.
            return Path.Combine(DiretorioConfiguracaoPorta(), "portaImpressoras.dat");
        }
        /// <summary>
        /// Retorna o diretório onde o arquivo de configuração da porta do Socket está armazenado
        /// </summary>
        /// <returns></returns>
        private static string DiretorioConfiguracaoPorta()
        {
            // Caso a aplicação seja uma nova aplicação legado NET Core, foi instalada no diretório de publicação (melvelin) fora 
            // do produto principal, e precisa dos arquivos de configuração configuracoesmelvelin em separado (que ficam fora da pasta 
            // da aplicação), utiliza configuração diferente
            // (o sistema reutiliza os usuários do full e precisa manter compatibilidade devido à atualizações automáticas)

            // Obtem a configuração do caminho de instalação para utilizar como padrão
            var diretorio = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // Força gravação da porta de execução em um local que pode ter sido criado para guardar configurações (configuracoesmelvelin)
            // ao invés do diretério de instalação da estrutura antiga do systax dos servidores locais (melvelin)
            if (!File.Exists(Path.Combine(diretorio, "portaImpressoras.dat")) && diretorio.ToLower().Contains("inetpub"))
                diretorio = diretorio.ToLower().Replace("\\melvelin", "\\configuracoesmelvelin");

            // Example: an install at C:\inetpub\melvelin\app with no port file there resolves to
            // c:\inetpub\configuracoesmelvelin\app. Every "\melvelin" in the lower-cased path is
            // replaced, and paths without inetpub are returned unchanged.
            return diretorio;
        }
        /// <summary>
        /// Retorn ao porta informada nas configurações da aplicação, se não existir, retorna zero
        /// </summary>
        /// <returns></returns>
        private int ObtemPortaConfigurada()
        {
            // The file takes precedence over the registry; the registry is consulted only when the
            // file is absent.
            var arquivoConfiguracao = ArquivoConfiguracaoPorta();
            if (File.Exists(arquivoConfiguracao))
            {
                // Only the first line is read. An empty or non-numeric file makes the index or
                // Convert.ToInt32 throw, and that exception propagates to ExecuteAsync.
                return Convert.ToInt32(File.ReadAllLines(arquivoConfiguracao, Encoding.GetEncoding("iso-8859-1"))[0]);
            }

            // Se não existe o arquivo de configuração, busca a porta gravada no registro do Windows
            var registroConfiguracao = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Beltaro\WebServiceMelveLin", NomeDoRegistroParaGravarPorta(), 0);
            // Registry.GetValue returns the default 0 when the key exists without this value, and
            // null when the key itself is missing, so both cases end with 0. A stored value is
            // unboxed as an int, as a DWORD would be.
            if (registroConfiguracao != null)
            {
                return (int)registroConfiguracao;
            }

            return 0;
        }
        private string NomeDoRegistroParaGravarPorta()
        {
            // Alguns métodos do sistema NET Core foram desenvolvidos como controllers (aplicações avulsas) em uma solução à parte 
            // visando versionamento independente, e foram apensos à solução ASP principal como area para utilizarem os mesmos usuários 
            // de sistema e banco de dados e outras informações de sessão, portanto é necessário utilizar um método compativel para 
            // ler, localmente, especificamente no caminho onde foram publicadas no servidor, a configuração da porta de execução do Socket 
            // (que pode variar entre as aplicações dentro da estrutura do systax)

            // Os registros no WIN normalmente são feitos com o link completo da pasta da aplicação, porem, como a aplicação não é mais parte 
            // (embora acompanhe) do produto principal, e ainda assim algum reprocessamento poderia apagar a pasta, ao invés de gravar o link
            // completo, vai gravar apenas a indicação de que detectou um NET CORE e guardar o nome da pasta onde o EXE esta executando

            var diretorio = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // Calcula a identificação a ser registrada com o WIN, em função:
            // - Para o NET CORE
            //   - Se é local (Ex.: QA) ou localhost (Ex.: Desenvolvimento), identifica um registro apenas
            //   - Se é um servidor local (usando IIS) identifica um registro que vai utilizar a pasta principal e a subpasta
            if (diretorio.ToLower().Contains("netcoreapp") && !diretorio.ToLower().Contains("inetpub"))
                return "SocketImpressora_Localhost";

            var pastas = diretorio.Split('\\');

            // Otherwise the last two folders of the executable's directory form the name. For
            // example, C:\inetpub\wwwroot\melvelin gives SocketImpressora_wwwroot_melvelin, so
            // several installs on one machine keep separate values.
            return $"SocketImpressora_{pastas[pastas.Length - 2]}_{pastas[pastas.Length - 1]}";
        }

        /// <summary>
        /// Grava no registro do WINDOWS a porta que será usada pela instalação para execução do SOCKET, para execução em 
        /// modo de espera enquanto não recebe comunicação
        /// </summary>
        private void GravaConfiguracaoPorta(int porta)
        {
            // Port 0 is never stored, since it would only tell the next start to ask the OS again.
            if (porta == 0) return;

            try
            {
                // The file is the first choice, matching the order in which ObtemPortaConfigurada
                // looks for the port.
                File.WriteAllText(ArquivoConfiguracaoPorta(), porta.ToString());
            }
            catch (Exception ex)
            {
                // The port goes to the registry only when the file can't be written. An error here
                // propagates to ExecuteAsync, which logs it and leaves configuracaoPortaSalva
                // false.
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Beltaro\WebServiceMelveLin", NomeDoRegistroParaGravarPorta(), porta);
            }
        }

        private async Task VerificaConexoes(Socket listenSocket)
        {
            try
            {
                // BeginAccept hands the accepted socket to ConfirmAcceptCallback, which calls
                // EndAccept. The FromAsync end method is therefore empty; the wrapper only lets
                // the loop wait for this accept to finish before starting the next one.
                var resultadoAceite = listenSocket.BeginAccept(new AsyncCallback(ConfirmAcceptCallback), listenSocket);
                await Task.Factory.FromAsync(resultadoAceite, _ => { });
            }
            catch (Exception ex)
            {
                // If starting the accept throws, the loop pauses one minute before retrying
                // instead of spinning.
                await Task.Delay(TimeSpan.FromMinutes(1));
            }

        }

        private void ConfirmAcceptCallback(IAsyncResult ar)
        {
            // Any failure in accepting, reading or parsing the JSON is swallowed by the empty
            // catch, and that connection is left unregistered.
            try
            {
                var listenSocket = (Socket)ar.AsyncState;
                // AsyncState carries the listening socket that was passed to BeginAccept.
                var socket = listenSocket.EndAccept(ar);

                var bytes = new Byte[256];
                // A single blocking read of up to 256 bytes is taken as the whole host
                // description. A read of 0 bytes means nothing arrived before the peer closed, and
                // then the socket is not registered.
                int bytesRec = socket.Receive(bytes, bytes.Length, 0);

                if (bytesRec > 0)
                {
                    // The decoded object supplies Empresa, Revenda and Impressora for the log
                    // line, and it is passed to RegistraImpressora together with the open socket.
                    var hostRemoto = JsonConvert.DeserializeObject<ImpressoraHostModel>(Encoding.UTF8.GetString(bytes));
                    _logger.LogDebug($"Host remoto conectado: {hostRemoto.Empresa}.{hostRemoto.Revenda} - Impressora {hostRemoto.Impressora}");

                    // Regista o host remoto disponível
                    var mensagemRegistro = SocketImpressoraModulo.RegistraImpressora(hostRemoto, socket);
                    // A null or empty return means there is nothing to log.
                    if (!string.IsNullOrEmpty(mensagemRegistro))
                        _logger.LogDebug(mensagemRegistro);

                    // Espera receber o próximo keep-alive do aplicativo cliente deste host remoto
                    socket.BeginReceive(bytes, 0, 256, 0, new AsyncCallback(KeepAliveReceived), socket);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void KeepAliveReceived(IAsyncResult ar)
        {
            try
            {
                // Fresh buffer for the next read. The received content is never inspected; any
                // message counts as a keep-alive.
                var bytes = new Byte[256];

                var socket = (Socket)ar.AsyncState;
                // EndReceive completes the pending read. If the connection failed, it throws, and
                // the empty catch ends this socket's receive chain.
                socket.EndReceive(ar);

                var msg = Encoding.ASCII.GetBytes("keep alive");
                // Each message from the client is answered with the ASCII text "keep alive" before
                // the next read is posted.
                socket.Send(msg);

                // Espera receber o próximo keep-alive do aplicativo cliente deste host remoto
                socket.BeginReceive(bytes, 0, 256, 0, new AsyncCallback(KeepAliveReceived), socket);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
