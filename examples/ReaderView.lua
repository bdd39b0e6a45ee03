-- In place of the reader's skin: loads the comic, prints the episode it is on with its pages,
-- then turns to the next episode; prints the comic the main program resets it to.
io.stdout:setvbuf("line")

local function show(comic, episode)
    local count = EpisodeDataProvider:GetImageCount(comic, episode)
    print(string.format("episode %d %s: %d pages, height %d", episode,
        EpisodeDataProvider:GetName(comic, episode), count, EpisodeDataProvider:GetHeight(comic, episode)))
    for i = 0, count - 1 do
        print(string.format("  %s %dx%d top %d", EpisodeDataProvider:GetImageName(comic, episode, i),
            EpisodeDataProvider:GetImageWidth(comic, episode, i), EpisodeDataProvider:GetImageHeight(comic, episode, i),
            EpisodeDataProvider:GetImageTop(comic, episode, i)))
        EpisodeDataProvider:LoadImageAsync(comic, episode, i, function(bitmap)
            print(string.format("  page %d of episode %d %s", i, episode, bitmap and "decoded" or "not decoded"))
        end)
    end
end

Application:OnLoadError(function() print("no comic from the main program") end)
ComicDataProvider:OnReset(function(comic, episode)
    print("reset to " .. ComicDataProvider:GetName())
    show(comic, episode)
end)
-- LoadData(minimize-hotkey callback, loaded callback)
Application:LoadData(function() end, function()
    local comic, episode = ComicDataProvider:GetCurrentEpisodeIndexInfo()
    print(string.format("%s: %d episodes", ComicDataProvider:GetName(), ComicDataProvider:GetEpisodeCount()))
    show(comic, episode)
    ComicDataProvider:MoveNextEpisode(function(next) show(comic, next) end)
end)
