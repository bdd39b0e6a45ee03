-- Stands in for the main program's skin (BoltUIEngine runs MainView.lua of the program's folder):
-- the host's part of the main view, printed to the console instead of drawn.

io.stdout:setvbuf("line")

-- Message boxes: print them and answer as a user would with the first button (so a quit asked from
-- the tray or by Application:CloseMainWnd() is confirmed).
local answers = { OK = "OK", OKCancel = "OK", AbortRetryIgnore = "Retry", YesNoCancel = "Yes", YesNo = "Yes", RetryCancel = "Retry" }
HostApplication:OnShowMessageBox(function(message, caption, buttons)
    print("[" .. caption .. "] " .. message .. " -> " .. answers[buttons])
    return { answers[buttons], false }
end)

-- The main window: there is none, the program stays in its tray.
HostApplication:ShowMainWnd(function() print("show the main window") end)
HostApplication:HideMainWnd(function() print("hide the main window") end)
HostApplication:ToggleMainWndVisible(function() print("toggle the main window") end)
-- The settings screen (the tray's settings item): the proxy and the comics folder, read through ConfigManager.
HostApplication:ShowSetting(function()
    print("show the settings")
    print("proxy " .. ConfigManager:GetProxySelectIndex() .. " " .. ConfigManager:GetProxyAddress() .. ":" .. ConfigManager:GetProxyPort())
    print("comics folder " .. ConfigManager:GetComicSavePath())
end)

-- The loading screen.
SystemData:StartLoading(function() print("loading " .. HostApplication:GetVersion()) end)
SystemData:Loading(function(info) print(info) end)
SystemData:FinishLoading(function() print("loaded") end)
SystemData:Init()

-- The sites (the groups of the all-comics block) and a few comics of each, once the views that show them are in.
if ComicGroupView and ComicView then
    for _, group in ipairs(ComicGroupView:GetComicGroupIndexs("All")) do
        print(ComicGroupView:GetComicGroupName(group))
        for i, comic in ipairs(ComicGroupView:GetComicIndexs(group, false) or {}) do
            if i > 3 then break end
            print("  " .. ComicView:GetComicName(comic))
        end
    end
end
