/*
 * Stand-in for .NET Framework's wminet_utils.dll, for running the client under Wine.
 *
 * System.Management (ProcessorHelper's WMI queries) loads the native helper
 * <InstallRoot>\v4.0.30319\wminet_utils.dll, InstallRoot read from
 * HKLM\SOFTWARE\Microsoft\.NETFramework; on Windows the .NET Framework always ships it, a Wine
 * prefix has none. This one exports every function System.Management looks up (all must be
 * there, or it treats the DLL as unusable) and does the work through Wine's own COM WMI
 * (wbemprox). Written from the "WMI and performance counters" part of Microsoft's .NET Framework
 * Unmanaged API Reference and from the delegate signatures of System.Management's
 * WmiNetUtilsHelper; the argument order follows those delegates. Not for Windows.
 *
 * Build (Debian: apt-get install gcc-mingw-w64-x86-64), or run make in this folder:
 *   x86_64-w64-mingw32-gcc -O2 -Wall -shared -o bin/wminet_utils.dll wminet_utils.c wminet_utils.def -lole32 -loleaut32 -luuid -lwbemuuid -ladvapi32
 * Wine prefix (see the README): the value InstallRoot and the DLL in its place:
 *   wine reg add 'HKLM\SOFTWARE\Microsoft\.NETFramework' /v InstallRoot /t REG_SZ /d 'C:\windows\Microsoft.NET\Framework64\' /f
 *   mkdir -p "$WINEPREFIX/drive_c/windows/Microsoft.NET/Framework64/v4.0.30319"
 *   cp bin/wminet_utils.dll "$WINEPREFIX/drive_c/windows/Microsoft.NET/Framework64/v4.0.30319/"
 */
#define COBJMACROS
#include <windows.h>
#include <objbase.h>
#include <oleauto.h>
#include <wbemcli.h>

/* AuthenticationLevel.Unchanged of System.Management: keep the level the proxy has. */
#define AUTHN_LEVEL_UNCHANGED ((DWORD)-1)

/* Initialize's switch: whether QueryInterface calls on WMI objects are allowed. */
static BOOL allow_management_object_qi;

/* The identity for a proxy blanket from user, password and authority, or NULL for the current
   security context. Domain: "NTLMDOMAIN:<domain>" in the authority, or "<domain>\<user>".
   The blanket may keep the pointer for the proxy's life, so it is never freed. */
static COAUTHIDENTITY *make_identity(BSTR user, BSTR password, BSTR authority)
{
    const WCHAR *name, *domain = L"", *slash;
    ULONG name_len, domain_len = 0, password_len;
    COAUTHIDENTITY *identity;
    WCHAR *text;

    if (!user || !*user)
        return NULL;
    name = user;
    name_len = lstrlenW(user);
    if (authority && !_wcsnicmp(authority, L"NTLMDOMAIN:", 11))
    {
        domain = authority + 11;
        domain_len = lstrlenW(domain);
    }
    else if ((slash = wcschr(user, L'\\')))
    {
        domain = user;
        domain_len = (ULONG)(slash - user);
        name = slash + 1;
        name_len = lstrlenW(name);
    }
    password_len = password ? lstrlenW(password) : 0;
    identity = CoTaskMemAlloc(sizeof(*identity) + (name_len + domain_len + password_len + 3) * sizeof(WCHAR));
    if (!identity)
        return NULL;
    text = (WCHAR *)(identity + 1);
    identity->User = (USHORT *)text;
    memcpy(text, name, name_len * sizeof(WCHAR));
    text[name_len] = 0;
    text += name_len + 1;
    identity->Domain = (USHORT *)text;
    memcpy(text, domain, domain_len * sizeof(WCHAR));
    text[domain_len] = 0;
    text += domain_len + 1;
    identity->Password = (USHORT *)text;
    if (password_len)
        memcpy(text, password, password_len * sizeof(WCHAR));
    text[password_len] = 0;
    identity->UserLength = name_len;
    identity->DomainLength = domain_len;
    identity->PasswordLength = password_len;
    identity->Flags = SEC_WINNT_AUTH_IDENTITY_UNICODE;
    return identity;
}

/* Sets the proxy blanket on a WMI object as the WMI docs describe ("Setting the Security on
   IWbemServices and Other Proxies"): NTLM, or Kerberos for a "Kerberos:<principal>" authority,
   the given impersonation and authentication levels, and with explicit credentials also on the
   proxy's IUnknown. Wine's WMI objects live in the calling process and are no proxies: they
   have no blanket to set (E_NOINTERFACE), which counts as done. */
static HRESULT set_blanket(IUnknown *object, BSTR user, BSTR password, BSTR authority,
                           DWORD imp_level, DWORD authn_level)
{
    DWORD authn_service = RPC_C_AUTHN_WINNT;
    OLECHAR *principal = NULL;
    COAUTHIDENTITY *identity;
    IUnknown *unknown;
    HRESULT hr;

    if (!object)
        return E_POINTER;
    if (authority && !_wcsnicmp(authority, L"Kerberos:", 9))
    {
        authn_service = RPC_C_AUTHN_GSS_KERBEROS;
        principal = authority + 9;
    }
    if (authn_level == AUTHN_LEVEL_UNCHANGED)
    {
        DWORD current;
        if (FAILED(CoQueryProxyBlanket(object, NULL, NULL, NULL, &current, NULL, NULL, NULL)))
            current = RPC_C_AUTHN_LEVEL_DEFAULT;
        authn_level = current;
    }
    identity = make_identity(user, password, authority);
    hr = CoSetProxyBlanket(object, authn_service, RPC_C_AUTHZ_NONE, principal, authn_level,
                           imp_level, identity, EOAC_NONE);
    if (hr == E_NOINTERFACE)
        return S_OK;
    if (SUCCEEDED(hr) && identity && SUCCEEDED(IUnknown_QueryInterface(object, &IID_IUnknown, (void **)&unknown)))
    {
        hr = CoSetProxyBlanket(unknown, authn_service, RPC_C_AUTHZ_NONE, principal, authn_level,
                               imp_level, identity, EOAC_NONE);
        if (hr == E_NOINTERFACE)
            hr = S_OK;
        IUnknown_Release(unknown);
    }
    return hr;
}

/* Sets the blanket on a newly returned object; on failure releases it and hands back nothing. */
static HRESULT secure_result(IUnknown **result, BSTR user, BSTR password, BSTR authority,
                             DWORD imp_level, DWORD authn_level)
{
    HRESULT hr = set_blanket(*result, user, password, authority, imp_level, authn_level);
    if (FAILED(hr))
    {
        IUnknown_Release(*result);
        *result = NULL;
    }
    return hr;
}

/* --- Security and set-up --------------------------------------------------------------- */

/* Performs WMI initialization; always S_OK. */
HRESULT WINAPI Initialize(BOOL bAllowIManagementObjectQI)
{
    allow_management_object_qi = bAllowIManagementObjectQI;
    return S_OK;
}

/* Ensures that the client key has the correct security. A Wine prefix keeps no WMI client key
   of its own, so there is nothing to correct. */
LONG WINAPI VerifyClientKey(void)
{
    return ERROR_SUCCESS;
}

/* Retrieves the impersonation token of the current thread (NULL when it has none); when there
   is one, ResetSecurity is to be called with it. */
HRESULT WINAPI SetSecurity(BOOL *pNeedToReset, HANDLE *pCurrentThreadToken)
{
    HANDLE token = NULL;

    if (!pNeedToReset || !pCurrentThreadToken)
        return E_POINTER;
    if (!OpenThreadToken(GetCurrentThread(), TOKEN_IMPERSONATE | TOKEN_QUERY, TRUE, &token))
    {
        DWORD error = GetLastError();
        token = NULL;
        if (error != ERROR_NO_TOKEN)
            return HRESULT_FROM_WIN32(error);
    }
    *pCurrentThreadToken = token;
    *pNeedToReset = token != NULL;
    return S_OK;
}

/* Assigns the supplied impersonation token (which may be NULL) to the current thread. */
HRESULT WINAPI ResetSecurity(HANDLE token)
{
    HRESULT hr = S_OK;

    if (!SetThreadToken(NULL, token))
        hr = HRESULT_FROM_WIN32(GetLastError());
    if (token)
        CloseHandle(token);
    return hr;
}

/* Indicates whether the user credentials permit access to the IWbemServices object: sets them
   on it as its proxy blanket. */
HRESULT WINAPI BlessIWbemServices(IWbemServices *pIWbemServices, BSTR strUser, BSTR strPassword,
                                  BSTR strAuthority, DWORD impLevel, DWORD authnLevel)
{
    if (!pIWbemServices)
        return E_POINTER;
    return set_blanket((IUnknown *)pIWbemServices, strUser, strPassword, strAuthority, impLevel, authnLevel);
}

/* As BlessIWbemServices, for any WMI service object. */
HRESULT WINAPI BlessIWbemServicesObject(IUnknown *pIUnknown, BSTR strUser, BSTR strPassword,
                                        BSTR strAuthority, DWORD impLevel, DWORD authnLevel)
{
    if (!pIUnknown)
        return E_POINTER;
    return set_blanket(pIUnknown, strUser, strPassword, strAuthority, impLevel, authnLevel);
}

/* The current COM error object (the caller owns it), or NULL. Exported as GetErrorInfo. */
IErrorInfo *WINAPI WmiGetErrorInfo(void)
{
    IErrorInfo *info = NULL;

    if (GetErrorInfo(0, &info) != S_OK)
        return NULL;
    return info;
}

/* The apartment type of the calling thread, from its IComThreadingInfo. */
HRESULT WINAPI GetCurrentApartmentType(int vFunc, IComThreadingInfo *pComThreadingInfo, APTTYPE *aptType)
{
    return IComThreadingInfo_GetCurrentApartmentType(pComThreadingInfo, aptType);
}

/* A stub through which WMI calls back an event sink. Wine's WMI runs in the calling process and
   calls the sink itself, so the sink is handed back as it is. */
HRESULT WINAPI GetDemultiplexedStub(IUnknown *pIUnknown, BOOL isLocal, IUnknown **ppIUnknown)
{
    if (!pIUnknown || !ppIUnknown)
        return E_POINTER;
    IUnknown_AddRef(pIUnknown);
    *ppIUnknown = pIUnknown;
    return S_OK;
}

/* --- Connection and calls on IWbemServices, each result secured with the given levels ------ */

/* Creates a connection to a WMI namespace through IWbemLocator::ConnectServer. */
HRESULT WINAPI ConnectServerWmi(BSTR strNetworkResource, BSTR strUser, BSTR strPassword, BSTR strLocale,
                                LONG lSecurityFlags, BSTR strAuthority, IWbemContext *pCtx,
                                IWbemServices **ppNamespace, DWORD impLevel, DWORD authnLevel)
{
    IWbemLocator *locator;
    HRESULT hr;

    if (!ppNamespace)
        return E_POINTER;
    *ppNamespace = NULL;
    hr = CoCreateInstance(&CLSID_WbemLocator, NULL, CLSCTX_INPROC_SERVER, &IID_IWbemLocator, (void **)&locator);
    if (FAILED(hr))
        return hr;
    hr = IWbemLocator_ConnectServer(locator, strNetworkResource, strUser, strPassword, strLocale,
                                    lSecurityFlags, strAuthority, pCtx, ppNamespace);
    IWbemLocator_Release(locator);
    if (SUCCEEDED(hr))
        hr = secure_result((IUnknown **)ppNamespace, strUser, strPassword, strAuthority, impLevel, authnLevel);
    return hr;
}

/* Executes a query through IWbemServices::ExecQuery. */
HRESULT WINAPI ExecQueryWmi(BSTR strQueryLanguage, BSTR strQuery, LONG lFlags, IWbemContext *pCtx,
                            IEnumWbemClassObject **ppEnum, DWORD impLevel, DWORD authnLevel,
                            IWbemServices *pCurrentNamespace, BSTR strUser, BSTR strPassword, BSTR strAuthority)
{
    HRESULT hr;

    if (!pCurrentNamespace || !ppEnum)
        return E_POINTER;
    *ppEnum = NULL;
    hr = IWbemServices_ExecQuery(pCurrentNamespace, strQueryLanguage, strQuery, lFlags, pCtx, ppEnum);
    if (SUCCEEDED(hr))
        hr = secure_result((IUnknown **)ppEnum, strUser, strPassword, strAuthority, impLevel, authnLevel);
    return hr;
}

/* Executes an event query through IWbemServices::ExecNotificationQuery. */
HRESULT WINAPI ExecNotificationQueryWmi(BSTR strQueryLanguage, BSTR strQuery, LONG lFlags, IWbemContext *pCtx,
                                        IEnumWbemClassObject **ppEnum, DWORD impLevel, DWORD authnLevel,
                                        IWbemServices *pCurrentNamespace, BSTR strUser, BSTR strPassword,
                                        BSTR strAuthority)
{
    HRESULT hr;

    if (!pCurrentNamespace || !ppEnum)
        return E_POINTER;
    *ppEnum = NULL;
    hr = IWbemServices_ExecNotificationQuery(pCurrentNamespace, strQueryLanguage, strQuery, lFlags, pCtx, ppEnum);
    if (SUCCEEDED(hr))
        hr = secure_result((IUnknown **)ppEnum, strUser, strPassword, strAuthority, impLevel, authnLevel);
    return hr;
}

/* Enumerates the instances of a class through IWbemServices::CreateInstanceEnum. */
HRESULT WINAPI CreateInstanceEnumWmi(BSTR strFilter, LONG lFlags, IWbemContext *pCtx, IEnumWbemClassObject **ppEnum,
                                     DWORD impLevel, DWORD authnLevel, IWbemServices *pCurrentNamespace,
                                     BSTR strUser, BSTR strPassword, BSTR strAuthority)
{
    HRESULT hr;

    if (!pCurrentNamespace || !ppEnum)
        return E_POINTER;
    *ppEnum = NULL;
    hr = IWbemServices_CreateInstanceEnum(pCurrentNamespace, strFilter, lFlags, pCtx, ppEnum);
    if (SUCCEEDED(hr))
        hr = secure_result((IUnknown **)ppEnum, strUser, strPassword, strAuthority, impLevel, authnLevel);
    return hr;
}

/* Enumerates classes through IWbemServices::CreateClassEnum. */
HRESULT WINAPI CreateClassEnumWmi(BSTR strSuperclass, LONG lFlags, IWbemContext *pCtx, IEnumWbemClassObject **ppEnum,
                                  DWORD impLevel, DWORD authnLevel, IWbemServices *pCurrentNamespace,
                                  BSTR strUser, BSTR strPassword, BSTR strAuthority)
{
    HRESULT hr;

    if (!pCurrentNamespace || !ppEnum)
        return E_POINTER;
    *ppEnum = NULL;
    hr = IWbemServices_CreateClassEnum(pCurrentNamespace, strSuperclass, lFlags, pCtx, ppEnum);
    if (SUCCEEDED(hr))
        hr = secure_result((IUnknown **)ppEnum, strUser, strPassword, strAuthority, impLevel, authnLevel);
    return hr;
}

/* Writes an instance through IWbemServices::PutInstance. */
HRESULT WINAPI PutInstanceWmi(IWbemClassObject *pInst, LONG lFlags, IWbemContext *pCtx, IWbemCallResult **ppCallResult,
                              DWORD impLevel, DWORD authnLevel, IWbemServices *pCurrentNamespace,
                              BSTR strUser, BSTR strPassword, BSTR strAuthority)
{
    HRESULT hr;

    if (!pCurrentNamespace)
        return E_POINTER;
    hr = IWbemServices_PutInstance(pCurrentNamespace, pInst, lFlags, pCtx, ppCallResult);
    if (SUCCEEDED(hr) && ppCallResult && *ppCallResult)
        hr = secure_result((IUnknown **)ppCallResult, strUser, strPassword, strAuthority, impLevel, authnLevel);
    return hr;
}

/* Writes a class through IWbemServices::PutClass. */
HRESULT WINAPI PutClassWmi(IWbemClassObject *pObject, LONG lFlags, IWbemContext *pCtx, IWbemCallResult **ppCallResult,
                           DWORD impLevel, DWORD authnLevel, IWbemServices *pCurrentNamespace,
                           BSTR strUser, BSTR strPassword, BSTR strAuthority)
{
    HRESULT hr;

    if (!pCurrentNamespace)
        return E_POINTER;
    hr = IWbemServices_PutClass(pCurrentNamespace, pObject, lFlags, pCtx, ppCallResult);
    if (SUCCEEDED(hr) && ppCallResult && *ppCallResult)
        hr = secure_result((IUnknown **)ppCallResult, strUser, strPassword, strAuthority, impLevel, authnLevel);
    return hr;
}

/* Copies an enumerator through IEnumWbemClassObject::Clone. */
HRESULT WINAPI CloneEnumWbemClassObject(IEnumWbemClassObject **ppEnum, DWORD impLevel, DWORD authnLevel,
                                        IEnumWbemClassObject *pCurrentEnumWbemClassObject,
                                        BSTR strUser, BSTR strPassword, BSTR strAuthority)
{
    HRESULT hr;

    if (!pCurrentEnumWbemClassObject || !ppEnum)
        return E_POINTER;
    *ppEnum = NULL;
    hr = IEnumWbemClassObject_Clone(pCurrentEnumWbemClassObject, ppEnum);
    if (SUCCEEDED(hr))
        hr = secure_result((IUnknown **)ppEnum, strUser, strPassword, strAuthority, impLevel, authnLevel);
    return hr;
}

/* --- IWbemClassObject: each calls the object's own method (vFunc, its vtable slot, unused) -- */

HRESULT WINAPI GetQualifierSet(int vFunc, IWbemClassObject *pWbemClassObject, IWbemQualifierSet **ppQualSet)
{
    return IWbemClassObject_GetQualifierSet(pWbemClassObject, ppQualSet);
}

HRESULT WINAPI Get(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR wszName, LONG lFlags,
                   VARIANT *pVal, CIMTYPE *pType, LONG *plFlavor)
{
    return IWbemClassObject_Get(pWbemClassObject, wszName, lFlags, pVal, pType, plFlavor);
}

HRESULT WINAPI Put(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR wszName, LONG lFlags,
                   VARIANT *pVal, CIMTYPE Type)
{
    return IWbemClassObject_Put(pWbemClassObject, wszName, lFlags, pVal, Type);
}

HRESULT WINAPI Delete(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR wszName)
{
    return IWbemClassObject_Delete(pWbemClassObject, wszName);
}

HRESULT WINAPI GetNames(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR wszQualifierName, LONG lFlags,
                        VARIANT *pQualifierVal, SAFEARRAY **pNames)
{
    return IWbemClassObject_GetNames(pWbemClassObject, wszQualifierName, lFlags, pQualifierVal, pNames);
}

HRESULT WINAPI BeginEnumeration(int vFunc, IWbemClassObject *pWbemClassObject, LONG lEnumFlags)
{
    return IWbemClassObject_BeginEnumeration(pWbemClassObject, lEnumFlags);
}

HRESULT WINAPI Next(int vFunc, IWbemClassObject *pWbemClassObject, LONG lFlags, BSTR *strName,
                    VARIANT *pVal, CIMTYPE *pType, LONG *plFlavor)
{
    return IWbemClassObject_Next(pWbemClassObject, lFlags, strName, pVal, pType, plFlavor);
}

HRESULT WINAPI EndEnumeration(int vFunc, IWbemClassObject *pWbemClassObject)
{
    return IWbemClassObject_EndEnumeration(pWbemClassObject);
}

HRESULT WINAPI GetPropertyQualifierSet(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR wszProperty,
                                       IWbemQualifierSet **ppQualSet)
{
    return IWbemClassObject_GetPropertyQualifierSet(pWbemClassObject, wszProperty, ppQualSet);
}

HRESULT WINAPI Clone(int vFunc, IWbemClassObject *pWbemClassObject, IWbemClassObject **ppCopy)
{
    return IWbemClassObject_Clone(pWbemClassObject, ppCopy);
}

HRESULT WINAPI GetObjectText(int vFunc, IWbemClassObject *pWbemClassObject, LONG lFlags, BSTR *pstrObjectText)
{
    return IWbemClassObject_GetObjectText(pWbemClassObject, lFlags, pstrObjectText);
}

HRESULT WINAPI SpawnDerivedClass(int vFunc, IWbemClassObject *pWbemClassObject, LONG lFlags,
                                 IWbemClassObject **ppNewClass)
{
    return IWbemClassObject_SpawnDerivedClass(pWbemClassObject, lFlags, ppNewClass);
}

HRESULT WINAPI SpawnInstance(int vFunc, IWbemClassObject *pWbemClassObject, LONG lFlags,
                             IWbemClassObject **ppNewInstance)
{
    return IWbemClassObject_SpawnInstance(pWbemClassObject, lFlags, ppNewInstance);
}

HRESULT WINAPI CompareTo(int vFunc, IWbemClassObject *pWbemClassObject, LONG lFlags, IWbemClassObject *pCompareTo)
{
    return IWbemClassObject_CompareTo(pWbemClassObject, lFlags, pCompareTo);
}

HRESULT WINAPI GetPropertyOrigin(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR wszName, BSTR *pstrClassName)
{
    return IWbemClassObject_GetPropertyOrigin(pWbemClassObject, wszName, pstrClassName);
}

HRESULT WINAPI InheritsFrom(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR strAncestor)
{
    return IWbemClassObject_InheritsFrom(pWbemClassObject, strAncestor);
}

HRESULT WINAPI GetMethod(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR wszName, LONG lFlags,
                         IWbemClassObject **ppInSignature, IWbemClassObject **ppOutSignature)
{
    return IWbemClassObject_GetMethod(pWbemClassObject, wszName, lFlags, ppInSignature, ppOutSignature);
}

HRESULT WINAPI PutMethod(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR wszName, LONG lFlags,
                         IWbemClassObject *pInSignature, IWbemClassObject *pOutSignature)
{
    return IWbemClassObject_PutMethod(pWbemClassObject, wszName, lFlags, pInSignature, pOutSignature);
}

HRESULT WINAPI DeleteMethod(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR wszName)
{
    return IWbemClassObject_DeleteMethod(pWbemClassObject, wszName);
}

HRESULT WINAPI BeginMethodEnumeration(int vFunc, IWbemClassObject *pWbemClassObject, LONG lEnumFlags)
{
    return IWbemClassObject_BeginMethodEnumeration(pWbemClassObject, lEnumFlags);
}

HRESULT WINAPI NextMethod(int vFunc, IWbemClassObject *pWbemClassObject, LONG lFlags, BSTR *pstrName,
                          IWbemClassObject **ppInSignature, IWbemClassObject **ppOutSignature)
{
    return IWbemClassObject_NextMethod(pWbemClassObject, lFlags, pstrName, ppInSignature, ppOutSignature);
}

HRESULT WINAPI EndMethodEnumeration(int vFunc, IWbemClassObject *pWbemClassObject)
{
    return IWbemClassObject_EndMethodEnumeration(pWbemClassObject);
}

HRESULT WINAPI GetMethodQualifierSet(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR wszMethod,
                                     IWbemQualifierSet **ppQualSet)
{
    return IWbemClassObject_GetMethodQualifierSet(pWbemClassObject, wszMethod, ppQualSet);
}

HRESULT WINAPI GetMethodOrigin(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR wszMethodName,
                               BSTR *pstrClassName)
{
    return IWbemClassObject_GetMethodOrigin(pWbemClassObject, wszMethodName, pstrClassName);
}

/* IWbemObjectAccess methods (slots 27 and 28), reached through the object's IWbemObjectAccess. */
HRESULT WINAPI GetPropertyHandle(int vFunc, IWbemClassObject *pWbemClassObject, LPCWSTR wszPropertyName,
                                 CIMTYPE *pType, LONG *plHandle)
{
    IWbemObjectAccess *access;
    HRESULT hr = IWbemClassObject_QueryInterface(pWbemClassObject, &IID_IWbemObjectAccess, (void **)&access);

    if (FAILED(hr))
        return hr;
    hr = IWbemObjectAccess_GetPropertyHandle(access, wszPropertyName, pType, plHandle);
    IWbemObjectAccess_Release(access);
    return hr;
}

HRESULT WINAPI WritePropertyValue(int vFunc, IWbemClassObject *pWbemClassObject, LONG lHandle, LONG lNumBytes,
                                  LPCWSTR str)
{
    IWbemObjectAccess *access;
    HRESULT hr = IWbemClassObject_QueryInterface(pWbemClassObject, &IID_IWbemObjectAccess, (void **)&access);

    if (FAILED(hr))
        return hr;
    hr = IWbemObjectAccess_WritePropertyValue(access, lHandle, lNumBytes, (const byte *)str);
    IWbemObjectAccess_Release(access);
    return hr;
}

/* --- IWbemQualifierSet: each calls the qualifier set's own method (vFunc unused) ----------- */

HRESULT WINAPI QualifierSet_Get(int vFunc, IWbemQualifierSet *pQualifierSet, LPCWSTR wszName, LONG lFlags,
                                VARIANT *pVal, LONG *plFlavor)
{
    return IWbemQualifierSet_Get(pQualifierSet, wszName, lFlags, pVal, plFlavor);
}

HRESULT WINAPI QualifierSet_Put(int vFunc, IWbemQualifierSet *pQualifierSet, LPCWSTR wszName, VARIANT *pVal,
                                LONG lFlavor)
{
    return IWbemQualifierSet_Put(pQualifierSet, wszName, pVal, lFlavor);
}

HRESULT WINAPI QualifierSet_Delete(int vFunc, IWbemQualifierSet *pQualifierSet, LPCWSTR wszName)
{
    return IWbemQualifierSet_Delete(pQualifierSet, wszName);
}

HRESULT WINAPI QualifierSet_GetNames(int vFunc, IWbemQualifierSet *pQualifierSet, LONG lFlags, SAFEARRAY **pNames)
{
    return IWbemQualifierSet_GetNames(pQualifierSet, lFlags, pNames);
}

HRESULT WINAPI QualifierSet_BeginEnumeration(int vFunc, IWbemQualifierSet *pQualifierSet, LONG lFlags)
{
    return IWbemQualifierSet_BeginEnumeration(pQualifierSet, lFlags);
}

HRESULT WINAPI QualifierSet_Next(int vFunc, IWbemQualifierSet *pQualifierSet, LONG lFlags, BSTR *pstrName,
                                 VARIANT *pVal, LONG *plFlavor)
{
    return IWbemQualifierSet_Next(pQualifierSet, lFlags, pstrName, pVal, plFlavor);
}

HRESULT WINAPI QualifierSet_EndEnumeration(int vFunc, IWbemQualifierSet *pQualifierSet)
{
    return IWbemQualifierSet_EndEnumeration(pQualifierSet);
}
