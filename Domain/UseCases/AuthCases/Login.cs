/*
 * The constructor routes every login result from the server into the credentials repository, so
 * Execute only starts a request, and its outcome arrives through that subscription rather than a
 * return value.
 */
using Domain.Entities;
using System;
using Domain.Contracts;
using UniRx;

namespace Domain.UseCases.AuthCases
{
    public class Login
    {
        private readonly IServerApi serverApi;

        public Login(IServerApi serverApi, ICredentialsRepository credentialsRepository)
        {
            this.serverApi = serverApi;
            serverApi.ObserveLogin.Subscribe(credentialsRepository.Set);
        }

        public void Execute(string login, string password, bool remember)
        {
            serverApi.Login(login, password, remember);
        }
    }
}
