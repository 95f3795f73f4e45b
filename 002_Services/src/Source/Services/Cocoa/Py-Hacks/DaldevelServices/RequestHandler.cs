using System.Security.Cryptography;

namespace App.Connections
{
	internal delegate void RequestHandler(Cmd request, Response response, Aes aes);
}
